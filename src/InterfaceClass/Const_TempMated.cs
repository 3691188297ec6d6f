/*
 * Enums for the InterfaceClass namespace. They name focus states, guide anchor pivots, recorded
 * edit kinds, GUI response modes, tabs and side button states, and none of them holds logic.
 */
using Database;
using Transition;
using UnityEngine;

namespace InterfaceClass
{
	public enum FocusMeetState
	{
		/// <summary>
		/// NoInput is declared first, so it is the value 0 and the default for an unset field.
		/// </summary>
		NoInput, GridPoint, MemberEnd, GridAndMember, MaxGridAndMember, MemberMidPoint, ObseveCross
	}

	public enum GuideAnchorPivot
	{
		Center, Upper, UpperLeft, UpperRight
	}

	public enum MementoType
	{
		AddMember, ModifyVertex, ModifyMember, AddVertexLoad, ModifyVertexLoad, 
		AddMemberLoad, ModifyMemberLoad
	}

	/// <summary> Response mode enum for responsed GUI component.
	///           Normally, different responsed GUI component responses to comfirsted pointer. </summary>
	public enum ResponseMode
	{
		/// <summary>
		/// NullSelect is the value 0, so an unset ResponseMode field reads as NullSelect.
		/// </summary>
		NullSelect, DrawStructure, DrawStructureSecond, 
		AddSupport1, AddSupport2, AddSupport3, AddSupport4, AddSupport5, AddSupport6, 
		AddLoad1, AddLoad2, AddLoad3, AddLoad4, 
		SingleSelect, SingleSelectVertex, SingleSelectMember, MultiSelectPlus, MultiSelectMinus, 
		Observe, ObserveN, ObserveV, ObserveM, ObserveS, ObserveR, 
		ObserveDynamics, ObserveInfluence, ObserveGeometric, ObserveAI, ObserveMDM, TwoFinger
	}


	public enum ResponseTab
	{
		/// <summary>
		/// Tab1, Tab2 and Tab3 take the values 0, 1 and 2 in that order.
		/// </summary>
		Tab1, Tab2, Tab3
	}


	public enum SideBtnState
	{
		/// <summary>
		/// UndoAndRedo is 0 and so is the default state.
		/// </summary>
		UndoAndRedo, EditAndDelete, BiggerAndSmaller
	}
}

/*
 * Groups the ForceLabels drawn for one member and places them relative to the member's start
 * vertex and angle. Each show method takes the cosine and sine of member.angle once, and passes
 * them with the start position to every label. The Paralleled variants also pass the angle
 * converted to degrees. The constructor that takes a label leaves member null, so member must be
 * assigned before any show call. destroyLabels destroys the label objects, empties the list and
 * clears member again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Database;

namespace Database
{
    public class MemberForce
    {
        public DrawMember member;
        public List<ForceLabel> labels;
        public int forceType; //表示该类型力建立在member.startvertex的角度上

        public MemberForce(DrawMember member)
        {
            this.member = member;
            this.labels = new List<ForceLabel>();
        }

        /// <summary>
        /// member stays null here and must be assigned before any show method runs.
        /// </summary>
        public MemberForce(ForceLabel label, int type)
        {
            this.labels = new List<ForceLabel>();
            labels.Add(label);
            this.forceType = type;
        }

        public void addLabel(ForceLabel newLabel)
        {
            labels.Add(newLabel);
        }

        public void showLabel(float scale, float unitGridPixels)
        {
            float angleCos = Mathf.Cos(this.member.angle);
            float angleSin = Mathf.Sin(this.member.angle);
            Vector2 vertexPos = member.startVertex.screenPos;
            foreach (var label in labels)
            {
                label.showLabel(scale, unitGridPixels, vertexPos, angleCos, angleSin);
            }
        }

        /// <summary>
        /// Example of the degree conversion: an angle of π/2 radians becomes 90, which is passed
        /// alongside its cosine and sine.
        /// </summary>
        public void showLabelParalleled(float scale, float unitGridPixels)
        {
            float angle = member.angle;
            float angleCos = Mathf.Cos(angle);
            float angleSin = Mathf.Sin(angle);
            angle = angle * 180.0f / (float)System.Math.PI;
            Vector2 vertexPos = member.startVertex.screenPos;
            foreach (var label in labels)
            {
                label.showLabel(scale, unitGridPixels, vertexPos, angleCos, angleSin, angle);
            }

        }

        public void showMomentLabel(float scale, float unitGridPixels)
        {
            float angleCos = Mathf.Cos(this.member.angle);
            float angleSin = Mathf.Sin(this.member.angle);
            Vector2 vertexPos = member.startVertex.screenPos;
            foreach (var label in labels)
            {
                label.showMomentLabel(scale, unitGridPixels, vertexPos, angleCos, angleSin);
            }
        }

        public void showMomentLabelParalleled(float scale, float unitGridPixels)
        {
            float angle = member.angle;
            float angleCos = Mathf.Cos(angle);
            float angleSin = Mathf.Sin(angle);
            angle = angle * 180.0f / (float)System.Math.PI;
            Vector2 vertexPos = member.startVertex.screenPos;
            foreach (var label in labels)
            {
                label.showMomentLabel(scale, unitGridPixels, vertexPos, angleCos, angleSin, angle);
            }

        }

        /// <summary>
        /// After this call the instance has no labels and no member, so a show call would fail
        /// until member is set again.
        /// </summary>
        public void destroyLabels()
        {
            foreach (var label in labels)
            {
                GameObject.Destroy(label.label);
            }
            labels.Clear();
            member = null;
        }
    }
}

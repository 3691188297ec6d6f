/*
 * Declares an empty class TrPayIOSBridge with no members.
 */
using UnityEngine;

public class TrPayIOSBridge
{

}

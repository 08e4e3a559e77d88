/*
 * Declares VTMono with no members, deriving from VT_Singleton over itself.
 */
using UnityEngine;

public class VTMono : VT_Singleton<VTMono> {

}

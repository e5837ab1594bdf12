/*
 * Declares a ScriptableObject type with no fields or behaviour.
 */
using UnityEngine;


public class KeychainPluginPath : ScriptableObject {

}

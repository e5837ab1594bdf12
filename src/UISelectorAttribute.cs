/*
 * Property attribute holding one flag, false unless set where applied.
 */
using UnityEngine;


public class UISelectorAttribute : PropertyAttribute
{
    public bool UseDefaultTagFieldDrawer = false; 
}

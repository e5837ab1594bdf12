/*
 * Base MonoBehaviour giving subclasses protected uid, id, name and speed fields.
 */
using UnityEngine;

public class BaseCharacter : MonoBehaviour
{
    protected int uid;
    protected int id;
    protected string charName;
    protected string charSpeed;
}

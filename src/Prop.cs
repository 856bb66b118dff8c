using UnityEngine;

/// <summary>
/// Marks a rolling prop; Rolling pushes it only while activeProp is set.
/// </summary>
public class Prop : MonoBehaviour
{
	public bool activeProp;
}

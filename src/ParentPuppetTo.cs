/*
 * On Start, adds a marker GameObject named ParentPuppetTo that copies objectName into the child
 * EnemyIdentifier's activateOnDeath, unless such a marker already exists. ReaddComponents later
 * reads it to reparent the revived puppet.
 */
using UnityEngine;

namespace BillionNemesis
{
public class ParentPuppetTo : MonoBehaviour
{
	public string objectName = "";

	public void Start()
	{
		SaveForPuppet();
	}

	public void SaveForPuppet()
	{
		EnemyIdentifier eid = GetComponentInChildren<EnemyIdentifier>();

		if (eid == null)
			return;

		foreach (GameObject go in eid.activateOnDeath)
		{
			if (go.name == "ParentPuppetTo")
				return;
		}

		GameObject newGo = new GameObject("ParentPuppetTo");
		ParentPuppetTo parentPuppetTo = newGo.AddComponent<ParentPuppetTo>();
		parentPuppetTo.objectName = objectName;
		Util.ArrayAdd(ref eid.activateOnDeath, newGo);
	}
}
}

/*
 * Wraps a Transform and forwards gameObject, parent and name to it. Assigning the transform or
 * gameObject, which both constructors do, caches the first EnemyIdentifier and Enemy found on it
 * or its descendants, inactive ones included.
 */
using UnityEngine;

namespace BillionNemesis
{
public class NemesisEnemy
{
    private Transform _transform;
    public Transform transform
    {
        get
        {
            return _transform;
        }
        set
        {
            _transform = value;
            name = value.name;
            UpdateEidAndEnemy();
        }
    }
    public GameObject gameObject
    {
        get
        {
            return _transform.gameObject;
        }
        set
        {
            transform = value.transform;
        }
    }
    public Transform parent
    {
        get
        {
            return _transform.parent;
        }
        set
        {
            _transform.parent = value;
        }
    }
    public string name
    {
        get
        {
            return _transform.name;
        }
        set
        {
            _transform.name = value;
        }
    }
	public EnemyIdentifier eid = null;
	public Enemy enemy = null;
	public Transform enemyScale = null;

    public NemesisEnemy(Transform newTransform)
    {
        transform = newTransform;
    }
    public NemesisEnemy(GameObject newGameObject)
    {
        gameObject = newGameObject;
    }

	/// <summary>
	/// eid and enemy are refreshed only here, so call this again after components below the
	/// transform change. Either field stays null when nothing is found.
	/// </summary>
	public void UpdateEidAndEnemy() {
		eid = transform.GetComponentInChildren<EnemyIdentifier>(true);
		enemy = transform.GetComponentInChildren<Enemy>(true);
	}
}
}

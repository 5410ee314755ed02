/*
 * Keeps a halo on a radiant enemy. The halo sits at the enemy collider's center, grows with the
 * player's distance, swaps the enemy's DoubleRender buff texture for the RadianceNerf texture, and
 * destroys itself once the enemy is dead or gone. RadiancePatch also uses its presence to restyle
 * radiance particles.
 */
using UnityEngine;

namespace BillionNemesis
{
public class RadianceNerfHalo : MonoBehaviour
{
	public Vector3 normalScale;
	public EnemyIdentifier eid;
	public Collider collider;
	public float scaleMultiplier = 1f;
	public float minDistance = 10f;
	public float maxDistance = 50f;
	public float maxScaleIncrease = 0.5f;

	public int doubleRenderCount = 0;

	public void Start()
	{
		normalScale = transform.localScale;
		eid = GetComponentInParent<EnemyIdentifier>(true);

		Collider col;
		if (eid.TryGetComponent(out col))
			collider = col;
	}

	public void Update()
	{
		if (eid == null || eid.dead)
		{
			Destroy(gameObject);
			return;
		}

		// Distance is clamped to 10..50 and mapped to 0..1; at 30 units distanceRatio is 0.5 and scale is
		// normalScale times 1.25, times scaleMultiplier.
		float distanceRatio = Map(GetClampedDistance(), minDistance, maxDistance, 0f, 1f);
		transform.localScale = scaleMultiplier * (normalScale + normalScale * maxScaleIncrease * distanceRatio);
	}

	public void FixedUpdate()
	{
		if (collider != null)
			transform.position = collider.bounds.center;

		// Textures are reapplied only when the count of DoubleRenders, inactive ones included,
		// changes, so renderers added later still get the texture.
		DoubleRender[] doubleRenders = eid.GetComponentsInChildren<DoubleRender>(true);

		if (doubleRenderCount == doubleRenders.Length)
			return;

		foreach (DoubleRender dRender in doubleRenders)
		{
			if (dRender is null)
				continue;

			dRender.radiantMat.SetTexture("_BuffTex", LevelAssets.Textures["RadianceNerf"]);
		}

		doubleRenderCount = doubleRenders.Length;
	}

	public float GetClampedDistance()
	{
		float distance = Vector3.Distance(NewMovement.Instance.transform.position, transform.position);
		return Mathf.Clamp(distance, minDistance, maxDistance);
	}

	/// <summary>
	/// Linear remap from [a1, b1] to [a2, b2]; for example, 20 in [10, 50] maps to 0.25 in [0, 1].
	/// </summary>
	public static float Map(float value, float a1, float b1, float a2, float b2)
	{
		return a2 + (value - a1) * (b2 - a2) / (b1 - a1);
	}
}
}

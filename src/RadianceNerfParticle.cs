/*
 * Restyles a spawned radiance effect into a grey variant. It lowers the sound's default pitch,
 * turns off rainbow cycling, and sets white-to-grey fades that end transparent on the light and
 * three sprites.
 */
using UnityEngine;

namespace BillionNemesis
{
public class RadianceNerfParticle : MonoBehaviour
{
	public LerpColor lerpLight;
	public LerpColor lerp1;
	public LerpColor lerp2;
	public LerpColor lerp3;

	public void Awake()
	{
		// Children are found by exact name, so the effect must contain Point Light, New Sprite,
		// New Sprite (1) and New Sprite (2). The sprites start at full, half and quarter
		// brightness, each with time set to 0.5.
		GetComponent<RandomPitch>().defaultPitch = 0.7f;

		lerpLight = transform.Find("Point Light").GetComponent<LerpColor>();
		lerpLight.startColor = new Color(1f, 1f, 1f, 1f);
		lerpLight.targetColor = new Color(0.25f, 0.25f, 0.25f, 0f);
		lerpLight.rainbow = false;
		lerpLight.GetComponent<Light>().color = new Color(1f, 1f, 1f, 1f);

		lerp1 = transform.Find("New Sprite").GetComponent<LerpColor>();
		lerp1.startColor = new Color(1f, 1f, 1f, 1f);
		lerp1.targetColor = new Color(0.25f, 0.25f, 0.25f, 0f);
		lerp1.rainbow = false;
		lerp1.time = 0.5f;
		lerp1.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);

		lerp2 = transform.Find("New Sprite (1)").GetComponent<LerpColor>();
		lerp2.startColor = new Color(0.5f, 0.5f, 0.5f, 1f);
		lerp2.targetColor = new Color(0.25f, 0.25f, 0.25f, 0f);
		lerp2.rainbow = false;
		lerp2.time = 0.5f;
		lerp2.GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f, 1f);

		lerp3 = transform.Find("New Sprite (2)").GetComponent<LerpColor>();
		lerp3.startColor = new Color(0.25f, 0.25f, 0.25f, 1f);
		lerp3.targetColor = new Color(0f, 0f, 0f, 0f);
		lerp3.rainbow = false;
		lerp3.time = 0.5f;
		lerp3.GetComponent<SpriteRenderer>().color = new Color(0.25f, 0.25f, 0.25f, 1f);
	}
}
}

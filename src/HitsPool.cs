/*
 * Fills the static Hits pool once with objectCount inactive copies of the template text, parented
 * under this transform. Each frame it then scales this transform to the main camera's orthographic
 * size.
 */
using UnityEngine;
using System.Collections.Generic;

public class HitsPool : MonoBehaviour
{
	[SerializeField]
	private HitsTextComponent sample;
	[SerializeField]
	private int			objectCount = 50;

	void Awake()
   	{
		if (Hits.Sample.Length > 0)
		{
			return;
		}
   		// The template is deactivated first so every clone starts inactive. Hits.UpdateHitList
   		// treats an inactive text as free for use.
   		sample.gameObject.SetActive(false);
		var allHits = new List<HitsTextComponent>();
		for (int i = 0; i < objectCount; i++)
		{
			var newHit = Instantiate(sample);
			newHit.getTransform.SetParent(transform);
			newHit.getTransform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
			allHits.Add(newHit);
		}
		Hits.SetHitsComponent(allHits.ToArray());
   	}

	void Update()
	{
		if (transform.localScale.x != Camera.main.orthographicSize)
		{
			transform.localScale = new Vector3(Camera.main.orthographicSize, Camera.main.orthographicSize, Camera.main.orthographicSize);
		}
	}
}

using System.Collections.Generic;
using UnityEngine;

public class Hits
{
	public static HitsTextComponent[] Sample { get { return sample; } }

	/// <summary>
	/// Empty until a HitsPool fills it, so no hit can be shown before that.
	/// </summary>
	private static HitsTextComponent[] sample = new HitsTextComponent[0];

	public static void SetHitsComponent(HitsTextComponent[] arr)
	{
		sample = arr;
	}

	/// <summary>
	/// A negative dot product of the camera's forward direction with the vector to the point means
	/// the point is behind the camera; zero counts as in front.
	/// </summary>
	private static bool IsBehind(Vector3 position)
	{
		//check - is this point behind Camera or not
		if (Vector3.Dot(Camera.main.transform.TransformDirection(Vector3.forward), position - Camera.main.transform.position) < 0)
		{
			return true;
		}
		return false;
	}

	internal class HitText
	{
		internal Vector3 Position;
		internal float Damage;
		internal Color Color;
		internal int FontSize;
		internal float LifeTime;
	}
	internal static List<HitText> CurrentNewHitsList = new List<HitText>();

	public static void AddNewHit(Vector3 position, float damage, Color color, int fontSize, float lifeTime)
	{
		CurrentNewHitsList.Add(
			new HitText
			{
				Position = position,
				Damage = damage,
				Color = color,
				FontSize = fontSize,
				LifeTime = lifeTime
			});
	}

	/// <summary>
	/// Shows at most one queued hit per call, always the head of the queue. A head point behind
	/// the camera is dropped unshown; if no pooled text is inactive, the queue is left unchanged.
	/// </summary>
	public static void UpdateHitList()
	{
		if (CurrentNewHitsList.Count > 0)
		{
			var freeIndex = -1;
			for (var i = 0; i < sample.Length; i++)
			{
				if (!sample[i].isActiveAndEnabled)
				{
					freeIndex = i;
					break;
				}
			}

			if (IsBehind(CurrentNewHitsList[0].Position))
			{
				CurrentNewHitsList.RemoveAt(0);
				return;
			}
			if (freeIndex == -1)
			{
				return;
			}
			var newColor = CurrentNewHitsList[0].Color;
			newColor.a = 0f;
			sample[freeIndex].getText.fontSize = CurrentNewHitsList[0].FontSize;
			sample[freeIndex].getText.text = CurrentNewHitsList[0].Damage.ToString();
			// The size is taken from the preferred size after the text and font size are set, so
			// the rect fits the number.
			sample[freeIndex].getTransform.sizeDelta = new Vector2(sample[freeIndex].getText.preferredWidth, sample[freeIndex].getText.preferredHeight);
			sample[freeIndex].getText.color = CurrentNewHitsList[0].Color;

			// The text gets the full color while SetOptions receives the same color with alpha
			// zero.
			sample[freeIndex].SetOptions(newColor, CurrentNewHitsList[0].LifeTime, CurrentNewHitsList[0].Position);
			sample[freeIndex].gameObject.SetActive(true);

			CurrentNewHitsList.RemoveAt(0);
		}
	}
}

// Stand-in for NGUI HUD Text's HUDText: floating labels, one Entry each, made as child objects.
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This stub has no Update, so labels stay at alpha 0 and scale 0.001 and are never deleted, unlike
/// NGUI's HUDText, which animates them with the three curves and recycles them.
/// </summary>
public class HUDText : MonoBehaviour
{
	protected class Entry
	{
		public float time;
		public float stay;
		public float offset;
		public UILabel label;

		public float movementStart { get { return time + stay; } }
	}

	public UIFont font;
	public int fontSize = 20;
	public AnimationCurve offsetCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(3f, 40f));
	public AnimationCurve alphaCurve = new AnimationCurve(new Keyframe(1f, 1f), new Keyframe(3f, 0f));
	public AnimationCurve scaleCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.25f, 1f));

	protected List<Entry> mList = new List<Entry>();
	List<Entry> mUnused = new List<Entry>();
	int counter;

	Entry Create()
	{
		Entry ent;
		if (mUnused.Count > 0)
		{
			ent = mUnused[mUnused.Count - 1];
			mUnused.RemoveAt(mUnused.Count - 1);
			ent.label.gameObject.SetActive(true);
		}
		else
		{
			GameObject go = new GameObject();
			go.transform.parent = transform;
			ent = new Entry();
			ent.label = go.AddComponent<UILabel>();
		}
		ent.time = Time.realtimeSinceStartup;
		ent.stay = 0f;
		ent.offset = 0f;
		ent.label.gameObject.name = (counter++).ToString();
		ent.label.font = font;
		ent.label.fontSize = fontSize;
		ent.label.cachedTransform.localPosition = Vector3.zero;
		ent.label.cachedTransform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
		mList.Add(ent);
		return ent;
	}

	protected void Delete(Entry ent)
	{
		mList.Remove(ent);
		mUnused.Add(ent);
		ent.label.gameObject.SetActive(false);
	}

	// Shows the text (or number) in the colour, staying stayDuration seconds before it moves off.
	public void Add(object obj, Color c, float stayDuration)
	{
		if (!enabled) return;
		Entry ent = Create();
		ent.stay = stayDuration;
		ent.label.color = c;
		ent.label.alpha = 0f;
		ent.label.text = obj.ToString();
		mList.Sort((a, b) => a.movementStart.CompareTo(b.movementStart));
	}
}

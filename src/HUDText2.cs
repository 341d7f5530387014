/*
 * Keeps HUD text to a replaced newest entry and adds a separate height curve, so text can stretch
 * vertically apart from its width. Update animates offset, alpha and scale from the curves,
 * deletes entries older than the longest base curve, then stacks the rest along dir.
 */
using UnityEngine;

public class HUDText2 : HUDText 
{
	// Animation curve used for the scale effect
	public AnimationCurve yscaleCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.25f, 1f));

	// Direction the text will animate in
	public Vector3 dir = Vector3.up;
	
	// Text color
	public Color color = Color.white;
	
	// Text lifetime
	public float time = 1f;
	
	public void Set(string text)
	{
		// Deleting the newest entry first makes the new text replace it rather than pile on top.
		if(mList.Count > 0)
		{
			Entry ent = mList[mList.Count-1];
			Delete(ent);
		}
		
		Add(text, color, time); 
	}

	// Update this instance.
	void Update () 
	{
		float time = Time.realtimeSinceStartup;
		int size = mList.Count;
		Keyframe[] offsetKeyframe = this.offsetCurve.keys;
		Keyframe[] alphaKeyframe = this.alphaCurve.keys;
		Keyframe[] scaleKeyframe = this.scaleCurve.keys;
		Keyframe[] yscaleKeyframe = yscaleCurve.keys;

		float offsetTime = offsetKeyframe[offsetKeyframe.Length-1].time;
		float alphaTime = alphaKeyframe[alphaKeyframe.Length-1].time;
		float scaleTime = scaleKeyframe[scaleKeyframe.Length-1].time;

		// Lifetime is the latest end time among the offset, alpha and scale curves, without
		// yscaleCurve; e.g. ends of 1, 2 and 0.25 give 2.
		float lifeTime = Mathf.Max(scaleTime, Mathf.Max(offsetTime, alphaTime));
		
		// First pass -- apply the changes
		while (size > 0)
		{
			Entry ent = mList[--size];
			float alpha = time - ent.movementStart;
			ent.offset = this.offsetCurve.Evaluate(alpha);
			ent.label.alpha = this.alphaCurve.Evaluate(alpha);


			float scale = scaleCurve.Evaluate(time-ent.time)*ent.label.font.size;
			// Clamping keeps the scale slightly positive rather than zero.
			if(scale < 0.001f)
				scale = 0.001f;
			float yscale = yscaleCurve.Evaluate(time-ent.time)*ent.label.font.size;
			if(yscale < 0.001f)
				yscale = 0.001f;
		
			ent.label.cachedTransform.localScale = new Vector3(scale, yscale, scale);

			// Here alpha holds seconds since the entry started moving, not opacity.
			if (alpha > lifeTime)
			{
				Delete(ent);
			}
			else
			{
				ent.label.enabled = true;
			}			
		}
		
		float offset = 0f;
		
		// Second pass -- position all the entries
		size = mList.Count;
		
		// Walks from the last entry down, placing each at least one rounded label height (scale.y
		// times fontSize) beyond the previous.
		while (--size >= 0)
		{
			Entry ent = mList[size];
			offset = Mathf.Max(offset, ent.offset);
			ent.label.cachedTransform.localPosition = dir * offset;
			offset += Mathf.Round(ent.label.cachedTransform.localScale.y * ent.label.fontSize);
		}
	}
}

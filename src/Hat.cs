using UnityEngine;

/// <summary>
/// Hat.cs : a hat worn by a character ("hat", "crown_fall", or a hat item's classType); falls off when dropped.
/// </summary>
public class Hat : Unit
{
	public Sprite[] m_Sprites;		// hat images, found by name

	private string m_Type = string.Empty;
	private Character m_Owner;

	public string Type { get { return m_Type; } }

	public void SetHat(Character c, string type)
	{
		m_Type = type;
		m_Owner = c;
		Life = 1;

		if (m_Sprites != null)
		{
			foreach (Sprite sprite in m_Sprites)
			{
				if (sprite != null && sprite.name == type)
					GetRenderer.sprite = sprite;
			}
		}

		Transform head = c.GetRenderer != null ? c.GetRenderer.transform : c.ThisTransform;
		ThisTransform.parent = head;
		ThisTransform.localPosition = new Vector3(0f, 1.5f, 0f);
		ThisTransform.localRotation = Quaternion.identity;
		ThisTransform.localScale = Vector3.one;

		BaseColor = Color.white;
		if (rigidbody2D != null)
			rigidbody2D.isKinematic = true;
	}

	// falls off the head, away from the side the owner faces
	public void Drop(bool bIsLeft)
	{
		m_Owner = null;
		Life = 0;
		ThisTransform.parent = null;
		if (rigidbody2D != null)
		{
			rigidbody2D.isKinematic = false;
			rigidbody2D.AddForce(new Vector2(bIsLeft ? 150f : -150f, 300f));
		}
		ItemPool.Destroy(ThisObject, 2f);
	}

	public void Destroy()
	{
		if (m_Owner != null && m_Owner.CurHat == this)
			m_Owner.SetHat(null);
		m_Owner = null;
		ItemPool.Destroy(ThisObject, 0);
	}
}

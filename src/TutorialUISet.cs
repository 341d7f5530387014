/*
 * Lifts tutorial-highlighted panels and buttons above the rest of the UI by raising sorting order
 * and depth, saving prior values for restoring. A main panel and an extra panel are tracked
 * separately; SetButton restores the previous main panel before taking a new one and can attach a
 * TutorialButtonClick to its button, which ReSetObj removes again.
 */
using UnityEngine;

public class TutorialUISet : MonoBehaviour
{
	GameObject m_OldObj = null;
	int		m_iOldObjSortOrder;
	int		m_iOldObjDepth;

	GameObject m_OldObjETC = null;
	int		m_iOldObjSortOrderETC;
	int		m_iOldObjDepthETC;


	int		m_iOldSpriteDepth;
	int		m_iOldLableDepth;

	/// <summary>
	/// Raised values; the extra panel adds 2 and the button label adds 1 so they draw above the
	/// main highlight.
	/// </summary>
	int		m_iSortOrder = 1001;
	int		m_iDepth = 1004;




	// Use this for initialization
	void Start()
	{
		m_OldObj = null;
	}

	// Update is called once per frame
	void Update()
	{

	}



	/// <summary>
	/// _Target must carry a UIPanel; the old panel is restored before saving new values so the
	/// saved ones are not overwritten.
	/// </summary>
	public void SetButton(GameObject _Target, bool bBtnObj = true)
	{
		UIPanel panel = _Target.GetComponent<UIPanel>();

		if( m_OldObj != null )
		{
			ReSetObj();
		}

		m_OldObj = _Target;
		m_iOldObjSortOrder = panel.sortingOrder;
		panel.sortingOrder = m_iSortOrder;

		m_iOldObjDepth = panel.depth;
		panel.depth = m_iDepth;

		if( bBtnObj == true )
		{
			// 클릭 관련 처리
			SetComponent(_Target, true);
		}
	}

	/// <summary>
	/// Only one sprite depth and one label depth are saved, so each raise needs its ReSetBtnDepth
	/// before the next button is raised.
	/// </summary>
	public void SetBtnDepth(GameObject _Target)
	{
		UISprite _UISprite = _Target.GetComponent<UISprite>();
		if( _UISprite != null )
		{
			m_iOldSpriteDepth = _UISprite.depth;
			_UISprite.depth = m_iDepth;
		}

		UILabel _UILabel = _Target.GetComponentInChildren<UILabel>();
		if( _UILabel != null )
		{
			m_iOldLableDepth = _UILabel.depth;
			_UILabel.depth = m_iDepth+1;
		}
	}

	public void ReSetBtnDepth(GameObject _Target)
	{
		UISprite _UISprite = _Target.GetComponent<UISprite>();
		if( _UISprite != null )
		{
			_UISprite.depth = m_iOldSpriteDepth;
		}

		UILabel _UILabel = _Target.GetComponentInChildren<UILabel>();
		if( _UILabel != null )
		{
			_UILabel.depth = m_iOldLableDepth;
		}
	}



	/// <summary>
	/// ReSetETC restores only the values saved by the latest call here.
	/// </summary>
	public void SetButtonEtc(GameObject _Target)
	{
		UIPanel panel = _Target.GetComponent<UIPanel>();

		m_OldObjETC = _Target;
		m_iOldObjSortOrderETC = panel.sortingOrder;
		m_iOldObjDepthETC 	= panel.depth;

		panel.sortingOrder = m_iSortOrder + 2;
		panel.depth = m_iDepth + 2;
	}


	/// <summary>
	/// Needs SetButtonEtc to have run first, since m_OldObjETC starts null.
	/// </summary>
	public void ReSetETC()
	{
		UIPanel panel = m_OldObjETC.GetComponent<UIPanel>();

		panel.sortingOrder 	= m_iOldObjSortOrderETC;
		panel.depth			= m_iOldObjDepthETC;
	}


	/// <summary>
	/// Restores the saved order and depth, then removes the click component added by SetButton.
	/// </summary>
	public void ReSetObj()
	{
		if( m_OldObj != null )
		{
			UIPanel panel = m_OldObj.GetComponent<UIPanel>();

			if( panel != null )
			{

				panel.sortingOrder = m_iOldObjSortOrder;
				panel.depth = m_iOldObjDepth;
			}

			SetComponent(m_OldObj, false);
		}
	}


	/// <summary>
	/// Adding goes to the first UIButton found in _Target or its children; removing destroys only
	/// the first TutorialButtonClick found.
	/// </summary>
	public void SetComponent(GameObject _Target, bool bSet)
	{
		if( bSet == true )
		{
			UIButton button = _Target.GetComponentInChildren<UIButton>();
			button.gameObject.AddComponent<TutorialButtonClick>();
		}
		else
		{
			TutorialButtonClick _Component = _Target.GetComponentInChildren<TutorialButtonClick>();
			if( _Component != null )
			{
				GameObject.Destroy(_Component);
			}
		}
	}

	/// <summary>
	/// Three lookups gather TutorialButtonClick components on the target and in its children,
	/// destroying each one found.
	/// </summary>
	public void RemoveAll( GameObject _Target )
	{
		TutorialButtonClick[] _Component = _Target.GetComponents<TutorialButtonClick>();
		for( int i = 0; i < _Component.Length; i++ )
		{
			GameObject.Destroy(_Component[i]);
		}

		_Component = _Target.GetComponentsInChildren<TutorialButtonClick>();
		for( int i = 0; i < _Component.Length; i++ )
		{
			GameObject.Destroy(_Component[i]);
		}

		_Component = _Target.GetAllComponentsInChildren<TutorialButtonClick>();
		for( int i = 0; i < _Component.Length; i++ )
		{
			GameObject.Destroy(_Component[i]);
		}
	}
}

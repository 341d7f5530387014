using UnityEngine;

// A scrolling list of users: one row (from m_ItemPrefab, with a UIUserInfoPanel) per entry of the model.
public class DListViewController : MonoBehaviour
{
	public GameObject		m_ItemPrefab;
	public UIGrid			m_Grid;
	public UIScrollView		m_ScrollView;

	public void SetArrayModel( PlayerInfo.UserSimpleInfo[] model )
	{
		for( int i = m_Grid.transform.childCount - 1; i >= 0; i-- )
		{
			GameObject old = m_Grid.transform.GetChild(i).gameObject;
			old.transform.parent = null;
			Destroy(old);
		}

		m_ItemPrefab.SetActive(false);
		foreach( PlayerInfo.UserSimpleInfo info in model )
		{
			GameObject row = NGUITools.AddChild(m_Grid.gameObject, m_ItemPrefab);
			row.GetComponent<UIUserInfoPanel>().Set(info);
			row.SetActive(true);
		}

		m_Grid.Reposition();
	}

	public void ResetPosition()
	{
		m_ScrollView.ResetPosition();
	}
}

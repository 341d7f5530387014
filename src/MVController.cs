/*
 * Stores any model object and calls the overridable RefreshUI each time one is set.
 */
using UnityEngine;

public class MVController : MonoBehaviour {
	
	public object m_model;
	
	public void SetModel(object m)
	{
		m_model = m;
		RefreshUI();
	}
	
	void Awake() {
	}
	
	protected virtual void RefreshUI() {	
		}
}

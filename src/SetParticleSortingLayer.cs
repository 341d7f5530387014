/*
 * On start, sets the sorting layer and order on the particle system's renderer when one exists,
 * otherwise on the object's own renderer.
 */
using UnityEngine;

public class SetParticleSortingLayer : MonoBehaviour {

	public string sortingLayerName;
	public int sortingLayerNum;

	void Start () {
		
		if(particleSystem != null)
		{
			particleSystem.renderer.sortingLayerName = sortingLayerName;
			particleSystem.renderer.sortingOrder = sortingLayerNum;
			return;
		}
		
		renderer.sortingLayerName = sortingLayerName;
		renderer.sortingOrder = sortingLayerNum;
	}
	
}

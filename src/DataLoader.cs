/*
 * Abstract loader base reporting completion through isDone; Start stores the instance statically.
 */
using UnityEngine;

public abstract class DataLoader : MonoBehaviour {
	protected static DataLoader _instance;
	
	public abstract bool isDone();

	private void	Start()
	{
		_instance = this;
	}
}

/*
 * Activates the assigned reward object on ShowReward, logging an error-level message first.
 */
using UnityEngine;

public class TestRewardShow : MonoBehaviour 
{
    public GameObject reward;

	void Start () 
	{
        
	}
	
	void Update () 
	{
	
	}

    public void ShowReward()
    {
        Debug.LogError("ShowReward");

        reward.SetActive(true);
    }
}

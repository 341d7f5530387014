using UnityEngine;

public class PlayRandomSound : MonoBehaviour
{
    public AudioClip[] clips;
    AudioSource source;

    // Use this for initialization
    void Start()
    {
        source = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Play()
    {
        // Picks uniformly from all clips. An empty array makes the index 0, which is out of range.
        source.clip = clips[Random.Range(0, clips.Length)];
        source.Play();
    }
}

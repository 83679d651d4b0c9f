using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays sound effects by clip name on its AudioSource.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SeManager : MonoBehaviour
{
    public static SeManager Instance { get; private set; }

    [SerializeField]
    List<AudioClip> _clips = new List<AudioClip>();

    AudioSource _audioSource;

    void Awake()
    {
        Instance = this;
        _audioSource = GetComponent<AudioSource>();
    }

    public void Play(string name)
    {
        var clip = _clips.FirstOrDefault(c => c.name == name);
        if (clip == null)
        {
            Debug.LogWarning($"SE not found: {name}");
            return;
        }
        _audioSource.PlayOneShot(clip);
    }
}

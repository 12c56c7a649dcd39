/*
 * Fades scene audio depending on whether each source is on screen. Start gathers the scene's
 * AudioSources into a static list of containers, and each new container silences its source after
 * saving the volume. Update moves each container's volume fraction toward 1 when the source is on
 * screen, or toward 0 or 0.3 when it is off screen. It then sets the source volume to the saved
 * volume times that fraction.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundHandler2D : Script
{
    private class AudioContainer
    {
        public AudioSource audioSource;
        public float startingVolume;
        public FadeType fadeType;
        public float volumePercent;

        /// <summary>
        /// The source starts at zero volume, so the first Update fades it in from silence. The
        /// original volume becomes the full-volume target.
        /// </summary>
        public AudioContainer(AudioSource audioSource)
        {
            this.audioSource = audioSource;
            startingVolume = audioSource.volume;
            this.fadeType = FadeType.Complete;
            volumePercent = 0;
            audioSource.volume = 0;
        }

        public AudioContainer(AudioSource audioSource, FadeType fadeType)
        {
            this.audioSource = audioSource;
            startingVolume = audioSource.volume;
            this.fadeType = fadeType;
            volumePercent = 0;
            audioSource.volume = 0;
        }
    }

    private enum FadeType
    {
        Complete,
        Reduced
    }

    private List<string> fullsoundGameObjects = new List<string>
    {
        "WorldMusic",
        "Main Camera",
        "HUD",
        "Ambience",
        "Player",
        "Door",
        "Tutorials",
        "Ambience",
        "TrainWhaleRailSystem",
        "BirdSounds",
        "Key"
    };

    private List<string> reducedsoundGameObjects = new List<string>
    {
        "Sleepwalker",
        "Portal",
        "WheelClock",
        "Proto_moveable box"
    };

    /// <summary>
    /// This list is static, so it is shared by all handlers and survives scene loads. Destroyed
    /// sources are skipped in Update and dropped when a handler starts.
    /// </summary>
    private static List<AudioContainer> audioContainers = new List<AudioContainer>();
    /// <summary>
    /// Only sources already in the list are changed, and the new volume is scaled by the current
    /// fraction at once: 0.8 at a fraction of 0.5 plays at 0.4. Sources that are not listed are
    /// left as they are.
    /// </summary>
    public static void SetAudioVolume(AudioSource source, float volume)
    {
        foreach (AudioContainer container in audioContainers)
        {
            if (container.audioSource == source)
            {
                container.startingVolume = volume;
                container.audioSource.volume = volume * container.volumePercent;
                break;
            }
        }
    }

    private float fadeoutSpeed = 1.0f;
    private float fadeinSpeed = 2.0f;

    private void Start()
    {
        foreach (AudioLowPassFilter filter in FindObjectsOfType<AudioLowPassFilter>())
        {
            filter.enabled = false;
        }

        // Entries whose source has been destroyed compare equal to null and are dropped before the
        // scan.
        audioContainers.RemoveAll(container => container.audioSource == null);
        FilterAndAddSources(FindObjectsOfType<AudioSource>());
    }

    private void FilterAndAddSources(AudioSource[] sources)
    {
        foreach (AudioSource source in sources)
        {
            if (audioContainers.Exists(container => container.audioSource == source))
            {
                continue;
            }
            // A source whose top-level object name is on neither list gets a Complete fade. A name
            // on the full-sound list is never added, so that source's volume is not managed here.
            if (reducedsoundGameObjects.Contains(source.GetTopLevelTransform().name))
            {
                audioContainers.Add(new AudioContainer(source, FadeType.Reduced));
            }
            else if (!fullsoundGameObjects.Contains(source.GetTopLevelTransform().name))
            {
                audioContainers.Add(new AudioContainer(source));
            }
        }
    }

    private void Update()
    {
        foreach (var container in audioContainers)
        {
            if (container.audioSource != null)
            {
                bool wasChanged = false;
                Vector3 point = Camera.main.WorldToScreenPoint(container.audioSource.transform.position);
                if (point.x < 0 || point.x > Screen.width || point.y < 0 || point.y > Screen.height)
                {
                    //Out of screen
                    var target = container.fadeType == FadeType.Complete ? 0.0f : 0.3f;
                    // Off screen, complete-fade sources drop to 0 and reduced ones to 0.3. At a
                    // speed of 1 per second, a reduced source goes from 1 to 0.3 in 0.7 seconds.
                    float 
                        newVolume = Mathf.MoveTowards(container.volumePercent, target, fadeoutSpeed * Time.deltaTime);

                    if (container.volumePercent != newVolume)
                    {
                        wasChanged = true;
                        container.volumePercent = newVolume;
                    }
                }
                else
                {
                    //On Screen
                    float newVolume = Mathf.MoveTowards(container.volumePercent, 1.0f, fadeinSpeed * Time.deltaTime);
                    if (container.volumePercent != newVolume)
                    {
                        wasChanged = true;
                        container.volumePercent = newVolume;
                    }
                }
                // The volume is written only when the fraction moved, so a source already at its
                // target is not rewritten.
                if (wasChanged)
                {
                    container.audioSource.volume = container.startingVolume * container.volumePercent;
                }
            }
        }
    }
}

/*
 * Plays sounds broadcast through AudioSender.SendSound on an AudioSource, subscribing its
 * PlayOneShot while enabled.
 */
using UnityEngine;

public class SFXReceiver : MonoBehaviour
{
    public AudioSource player;
    private void OnEnable()
    {
        if (!player) { player = GetComponent<AudioSource>(); }

        // Without an AudioSource nothing is subscribed, and OnDisable has nothing to remove.
        if (player) { AudioSender.SendSound += player.PlayOneShot; }
    }

    private void OnDisable()
    {
        if (player) { AudioSender.SendSound -= player.PlayOneShot; }
    }
}

/*
 * Plays a particle system while the player's BeamSender has a nonzero direction and the room check
 * passes, and stops it otherwise. The player is looked up by tag only once, at Start.
 */
using UnityEngine;

public class PossessAura : MonoBehaviour
{
    public bool onlyAllowWhenInRoom = true;
    public ParticleSystem particleSystem;
    BeamSender playerAimBeam;

    // Start is called before the first frame update
    void Start()
    {
        if (!particleSystem)
        {
            // Falls back to a ParticleSystem on the same object.
            particleSystem = GetComponent<ParticleSystem>();
        }

        playerAimBeam = GetPlayerAimBeam();
    }

    // Update is called once per frame
    void Update()
    {
        if(playerAimBeam.Direction != Vector2.zero && RoomCheck())
        {
            if (!particleSystem.isPlaying) particleSystem.Play();
        }
        else if (particleSystem.isPlaying) particleSystem.Stop();
    }

    BeamSender GetPlayerAimBeam()
    {
        // Returns null when no object is tagged Player.
        var obj = GameObject.FindGameObjectWithTag("Player");
        if (obj)
        {
            return obj.GetComponent<BeamSender>();
        }
        return null;
    }

    /// <summary>
    /// Passes when the check is turned off or the object belongs to no room. Otherwise
    /// RoomProperties.currentRoom must be this object's room.
    /// </summary>
    bool RoomCheck()
    {
        if (!onlyAllowWhenInRoom)
            return true;
        if (!RoomManager.GetCurrentRoom(gameObject))
            return true;
        return RoomProperties.currentRoom == RoomManager.GetCurrentRoom(gameObject);
    }
}

/*
 * Handles an NPC character's footsteps, driven by animation events that call StepL and StepR. Each
 * step probes the "Surface" physics layer under that foot. A matching collider overrides the base
 * surface chosen for the current location and weather, which is recalculated on every location or
 * snapshot change. The surface is sent to audio as a switch before the footstep sound, and it
 * decides whether the step leaves a snow print or emits one particle. The static onFootstep event
 * reports every step of every character.
 */
using UnityEngine;

public class FootSystem : MonoBehaviour
{
    /// <summary>
    /// Member names must match surface collider object names exactly, since CheckSurface parses
    /// those names; they are also the audio switch values.
    /// </summary>
    private enum Surface
    {
        dirt,
        snow,
        wood_hollow,
        rock,
        wood_hard,
        puke
    }

    public static event System.Action<NpcCharacter> onFootstep;

    public ParticleSystem particleSys;
    public FootstepSpawner snowstepSpawner;
    public Transform footL;
    public Transform footR;

    NpcCharacter _character;
    Surface _currentSurface;
    /// <summary>
    /// Stays dirt, the first member, until the first location or snapshot change sets it.
    /// </summary>
    Surface _locationBaseSurface;
    LayerMask _surfaceLayer;

    void Awake()
    {
        _character = GetComponentInParent<NpcCharacter>();
        _surfaceLayer = LayerMask.GetMask("Surface");
    }

    void OnEnable()
    {
        LocationManager.OnLocationChange += HandleLocationChange;
        SnapshotManager.OnChangeSnapshot += HandleSnapshotChange;
    }
    void OnDisable()
    {
        LocationManager.OnLocationChange -= HandleLocationChange;
        SnapshotManager.OnChangeSnapshot -= HandleSnapshotChange;
    }

    void HandleSnapshotChange(Snapshot newSnapshot)
    {
        UpdateSurface();    // WOOD CAN BE SNOW AND VICE VERSA
    }
    void HandleLocationChange(string newLocation)
    {
        UpdateSurface();
    }

    void UpdateSurface()
    {
        // DocksExterior is tested before the general outside test, so it stays wood even if it
        // also counts as outside.
        if (LocationManager.instance.CompareLocationToCurrent("DocksExterior"))
        {
            _locationBaseSurface = Surface.wood_hollow;
        }
        else if (LocationManager.instance.CheckOutsideCurrent())
        {
            // Weather is a set of flags; any snowfall bit gives snow.
            _locationBaseSurface = (SnapshotManager.instance.currentSnapshot.weather & Weather.snowfall) != 0 ? Surface.snow : Surface.dirt;
        }
        else if (LocationManager.instance.CompareLocationToCurrent("Raft"))
        {
            _locationBaseSurface = Surface.wood_hollow;
        }
        else if (LocationManager.instance.CompareLocationToCurrent("Cave"))
        {
            _locationBaseSurface = Surface.rock;
        }
        else
        {
            _locationBaseSurface = Surface.wood_hard;
        }

        _currentSurface = _locationBaseSurface;
    }

    // Animation Events
    public void StepL()
    {
        Step(footL.transform);

        // Step has just refreshed _currentSurface for this foot, so the print or particle matches
        // the ground under it.
        if (_currentSurface == Surface.snow)
        {
            snowstepSpawner.transform.position = footL.transform.position;
            snowstepSpawner.Spawn();
        }
        else
        {
            particleSys.transform.position = footL.transform.position;
            particleSys.Emit(1);
        }
    }
    public void StepR()
    {
        Step(footR.transform);

        if (_currentSurface == Surface.snow)
        {
            snowstepSpawner.transform.position = footR.transform.position;
            snowstepSpawner.Spawn();
        }
        else
        {
            particleSys.transform.position = footR.transform.position;
            particleSys.Emit(1);
        }
    }
    public void Step(Transform t)
    {
        CheckSurface(t);

        // Player-controlled characters use a different sound event from other NPCs.
        if (_character.playerControllable)
        {
            Audio.Event("footstep_player", _character.gameObject);
        }
        else
        {
            Audio.Event("footstep_npc", _character.gameObject);
        }

        onFootstep?.Invoke(_character);
    }

    void CheckSurface(Transform t)
    {
        Collider2D surfaceCollider = Physics2D.OverlapPoint(t.position, _surfaceLayer);

        // A collider's object name must spell a Surface member exactly, because Enum.Parse is
        // case-sensitive here and throws on unknown names.
        if (surfaceCollider)
        {
            // DETECTS CUSTOM SURFACE
            _currentSurface = (Surface)System.Enum.Parse(typeof(Surface), surfaceCollider.name);
        }
        else
        {
            // DETECTS BASE SURFACE
            _currentSurface = _locationBaseSurface;

        }
        // Set on every step, so the audio switch follows the foot that just landed.
        Audio.Switch("switch_material", _currentSurface.ToString(), _character.gameObject);
    }
}

/*
 * A build-parameters asset created from the EasyBuild menu. It stores boolean switches for map UI,
 * development build emulation, showcase features and save-system debugging; this class only holds
 * them, and its Awake does nothing.
 */
using EasyBuild;
using UnityEngine;

[CreateAssetMenu(fileName = "New ElkBuildParameter", menuName = "EasyBuild/CustomBuildParameters/ElkBuildParameter")]

public class ElkBuildParameter : CustomBuildParameters
{

    public bool removeMapUI;
    public bool emulateDevelopmentBuild;
    public bool runInBackgroundInEditor = true;

    [Header("Showcase Features")]
    public bool automaticGameReset;
    public bool showcaseDebugControls;
    public bool showcaseResetInMenu;
    public bool removeExitInMenu;
    public bool resetVolumesOnBootUp;

    [Header("Debugging")]
    public bool debugSaveSystem;
    private void Awake()
    {
        
    }

}

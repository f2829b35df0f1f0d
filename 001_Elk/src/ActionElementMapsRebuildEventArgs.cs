using System;

/// <summary>
/// What a controller layout change passes to its handlers (see ControlsManager.HandleLayoutChanged).
/// </summary>
public class ActionElementMapsRebuildEventArgs : EventArgs
{
}

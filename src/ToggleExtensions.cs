using UnityEngine.UI;

public static class ToggleExtensions
{
    /// <summary>
    /// Sets isOn without raising onValueChanged, so the change handlers do not run.
    /// </summary>
    public static void SetState(this Toggle toggle, bool state)
    {
        toggle.SetIsOnWithoutNotify(state);
    }
}

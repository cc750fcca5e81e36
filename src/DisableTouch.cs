/// <summary>
/// Blocks NGUI input for a while; a later begin extends the block.
/// </summary>
public static class DisableTouch
{
    private static int lastBegin;

    public static void begin(float t)
    {
        int id = ++lastBegin;
        UICamera.ignoreAllEvents = true;
        Utils.runAfterDelay(() => {
            if (id == lastBegin)
            {
                UICamera.ignoreAllEvents = false;
            }
        }, t);
    }
}

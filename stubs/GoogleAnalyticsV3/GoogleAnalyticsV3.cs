// Stand-in for the Google Analytics V3 plug-in (an analytics service, not rebuilt here): it logs
// each session start and event to the host's log instead of sending it.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
    public void StartSession() => Debug.Log("[analytics] session started");
    public void LogEvent(string category, string action, string label) => Debug.Log("[analytics] " + category + " / " + action + " / " + label);
}

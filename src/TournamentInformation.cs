/*
 * Shows one CacheData on a panel: OnReceivedData writes five of its fields to their Text labels,
 * skipping any label left unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class TournamentInformation : MonoBehaviour
{

    public Text MachineNameLabel;
    public Text StartsInLabel;
    public Text EndsInLabel;
    public Text LevelLabel;
    public Text TournamentStartLabel;

    public void OnReceivedData(CacheData data)
    {
        UpdateLabel(MachineNameLabel, data.MachineName);
        UpdateLabel(StartsInLabel, data.StartsIn);
        UpdateLabel(EndsInLabel, data.EndsIn);
        UpdateLabel(LevelLabel, data.Level);
        // The start label shows the reply's success value.
        UpdateLabel(TournamentStartLabel, data.Succes);
    }

    private void UpdateLabel(Text label, string mssg)
    {
        if (label != null)
        {
            label.text = mssg;
        }
    }
}

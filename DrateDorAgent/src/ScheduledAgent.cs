using DrateDor.Helpers;
using Microsoft.Phone.Scheduler;

namespace DrateDorAgent
{
    /// <summary>
    /// The background agent that the PeriodicTask scheduled by MainPage runs: it refreshes the live tile.
    /// </summary>
    public class ScheduledAgent : ScheduledTaskAgent
    {
        protected override void OnInvoke(ScheduledTask task)
        {
            LiveTileHelper.UpdateLiveTile();

            NotifyComplete();
        }
    }
}

namespace ZenmeNia
{
    // The game's front to the device plugins.
    public class TallenorPluginManager
    {
        public void RegisterNotifications()
        {
            TabTale.Notifications.Register();
        }
    }
}

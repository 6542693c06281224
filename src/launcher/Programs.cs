using DiscordRPC;

namespace launcher
{
    // Discord presence; discord_id is the player's Discord user id once Discord answers.
    public class Programs
    {
        public string discord_id = "";
        private DiscordRpcClient client;

        public void StartPresence(string appId)
        {
            client = new DiscordRpcClient(appId);
            client.OnReady += (sender, e) => discord_id = e.User.ID.ToString();
            client.Initialize();
            client.SetPresence(new RichPresence { Details = "Launcher", Timestamps = Timestamps.Now });
        }
    }
}

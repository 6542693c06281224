/*
 * Fetches JSON from the backend and turns values into page scripts: getapidata and steamdatas read
 * api.php and steam.php by query string, savedatas posts through Class1.Post, and setApiData
 * builds JavaScript that sets element text.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace launcher
{
    public class getapidata
    {
        public JToken datas(string key)
        {
            using (var wc = new WebClient())
            {
                // Download and parse errors are not caught here and reach the caller.
                return JToken.Parse(wc.DownloadString(Class1.Backend + "api.php?key=" + Uri.EscapeDataString(key)));
            }
        }
    }

    public class steamdatas
    {
        public JToken steamdata(string steamid)
        {
            using (var wc = new WebClient())
            {
                string json = wc.DownloadString(Class1.Backend + "steam.php?steamid=" + Uri.EscapeDataString(steamid));
                // A blank answer gives null instead of a parse error.
                return string.IsNullOrWhiteSpace(json) ? null : JToken.Parse(json);
            }
        }

        public void savedatas(JToken player, string ip, string steamid, string key, string discordId)
        {
            new Class1().Post("save.php", new NameValueCollection { { "player", player.ToString(Formatting.None) }, { "ip", ip }, { "steamid", steamid }, { "key", key }, { "discordid", discordId } });
        }
    }

    // JavaScript that fills the launcher page's elements.
    public class setApiData
    {
        public string datalarıgonder(JToken steam, string steamid)
        {
            // JsonConvert.ToString with a single quote yields an escaped JavaScript string
            // literal, so quotes in the values cannot break the script; a missing realname gives
            // ''.
            return "document.getElementById('steamid').innerText = " + JsonConvert.ToString(steamid, '\'') + ";"
                + "document.getElementById('realname').innerText = " + JsonConvert.ToString(steam?["realname"]?.ToString() ?? "", '\'') + ";";
        }

        public string datalariwordpressegonder(JToken data)
        {
            string javaScript = "";
            // Only top-level string properties become statements, each guarded so an absent
            // element is skipped; {"username":"x","count":3} yields one statement, and an empty
            // object an empty script.
            foreach (JProperty p in data.Children<JProperty>())
            {
                if (p.Value.Type == JTokenType.String)
                {
                    javaScript += "if (document.getElementById(" + JsonConvert.ToString(p.Name, '\'') + ")) document.getElementById("
                        + JsonConvert.ToString(p.Name, '\'') + ").innerText = " + JsonConvert.ToString(p.Value.ToString(), '\'') + ";";
                }
            }
            return javaScript;
        }
    }
}

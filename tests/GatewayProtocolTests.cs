extern alias game;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using UnityEngine;
using Xunit;
using ServerData = game::skCollisionDetectors.ServerData;

/// <summary>The protocol rules at the server: requests made and replies read as MobileConnect does.</summary>
public class GatewayProtocolTests
{
    private static readonly HttpClient Client = new HttpClient();
    private const string Name = "a&b=c", Password = "p=w&d";

    private static string E(string x) { return WWW.EscapeURL(ServerData.Process(x)); }

    private static string D(object x) { return ServerData.DeProcess(WWW.UnEscapeURL((string)x)); }

    private static Dictionary<string, object> Send(GatewayServer server, string command, int qId, Hashtable j)
    {
        j["ajDev"] = E("device");
        j["cCv"] = "1.0";
        j["dTy"] = 0;
        FormUrlEncodedContent form = new FormUrlEncodedContent(new Dictionary<string, string>
            { ["j"] = MiniJSON.Json.Serialize(j), ["qId"] = qId.ToString(), ["c"] = command });
        string body = Client.PostAsync(server.Url, form).Result.Content.ReadAsStringAsync().Result;
        Dictionary<string, string> pairs = new Dictionary<string, string>();
        foreach (string pair in body.Split('&'))
        {
            string[] split = pair.Split('=');
            Assert.Equal(2, split.Length);
            pairs[split[0]] = split[1];
        }
        Assert.Equal(qId.ToString(), pairs["qId"]);
        return (Dictionary<string, object>)MiniJSON.Json.Deserialize(pairs["j"]);
    }

    private static Hashtable Login(GatewayServer server, string password)
    {
        Dictionary<string, object> reply = Send(server, "ajAu", 7, new Hashtable { ["ajUsr"] = E(Name), ["ajPss"] = E(password) });
        if (!(bool)reply["s"]) return null;
        long.Parse(D(reply["ajUid"]));
        return new Hashtable { ["ajAuTk"] = E(D(reply["ajAuTk"])), ["ajUid"] = E(D(reply["ajUid"])) };
    }

    [Fact]
    public void LoginChecksThePasswordAndATokenIsNeeded()
    {
        using GatewayServer server = GatewayServer.Start(0, "--account", Name + ":" + Password);
        Assert.Null(Login(server, "wrong"));
        Assert.NotNull(Login(server, Password));
        Assert.Equal(403L, Send(server, "ajGb", 8, new Hashtable { ["ajAuTk"] = E("forged"), ["ajUid"] = E("1") })["eN"]);
        Assert.Equal(404L, Send(server, "nope", 9, Login(server, Password))["eN"]);
    }

    [Fact]
    public void ScoreAndCountsComeBackDecodedWithTheNameUnbroken()
    {
        using GatewayServer server = GatewayServer.Start(0, "--account", Name + ":" + Password);
        Hashtable score = Login(server, Password);
        score["ajHs"] = E((1234 * 5).ToString());
        score["ajHsMd"] = new Hashtable { ["7"] = E(((float)(3 * float.Parse("3.7"))).ToString()) };
        Assert.True((bool)Send(server, "ajHs", 10, score)["s"]);
        Dictionary<string, object> row = (Dictionary<string, object>)((List<object>)Send(server, "ajGlb", 11, Login(server, Password))["ajLb"])[0];
        Assert.Equal(Name, row["ajUsr"]);
        Assert.Equal(1234L, row["ajHs"]);
        Assert.Equal(3L, ((Dictionary<string, object>)row["ajHsMd"])["7"]);
    }
}

/*
 * Reads console lines to drive the loaded mod by hand: "join name id" adds a client, "give name
 * amount" credits Payday coins with a notice, "kill killer victim" raises the kill event, and
 * "name: text" goes through chat command dispatch.
 */
using System;
using SDTM;

ModManager.LoadMod(AppContext.BaseDirectory);

string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ');
    if (words[0] == "join")
    {
        ClientInfo ci = new ClientInfo();
        ci.playerName = words[1];
        ci.playerId = words[2];
        ConnectionManager.Clients.Add(ci);
    }
    else if (words[0] == "give")
    {
        SDTMPaydayLib.API.Instance.Add(PlayerUtils.GetClientInfo(words[1]), Int32.Parse(words[2]), true);
    }
    else if (words[0] == "kill")
    {
        // The event takes the victim first and the killer second, hence the swapped words.
        API.Events.OnPlayerKilledByPlayer(PlayerUtils.GetClientInfo(words[2]), PlayerUtils.GetClientInfo(words[1]));
    }
    else if (line.Contains(": "))
    {
        API.Instance.ChatMessage(PlayerUtils.GetClientInfo(line.Substring(0, line.IndexOf(": "))), line.Substring(line.IndexOf(": ") + 2));
    }
}

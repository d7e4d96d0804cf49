/*
 * Handles the two player chat commands that place bounties and list them. Init registers both
 * handlers and gives the default regular group the wildcard permission for them. Bounty charges
 * the caller first, then creates or raises the entry in the shared bounties dictionary on the mod
 * instance, announces it and saves the table to disk. Bounties reads the same dictionary and shows
 * only entries whose key resolves to client info. The mod constructor calls Init, so the commands
 * exist once the mod is created.
 */
using System;
using System.Collections.Generic;
using SDTM;
using UnityEngine;
using SDTMPaydayLib;

namespace PaydayBounties
{
    public class ChatCommands
    {

        /// <summary>
        /// 
        /// Register all of the potential chat commands that our module can handle
        /// 
        /// </summary>
        public static void Init()
        {
            SDTM.API api = SDTM.API.Instance;

            // Each registration passes the command word, a short description, the usage text, the
            // handler and a permission node; both nodes sit under chatcommands.bounties, so the
            // wildcard grant below covers them.
            api.RegisterChatCommand("bounty", "Creates or adds to a Player Bounty", "!bounty <playername> <amount> - Creates or adds to a Player Bounty", Bounty, "chatcommands.bounties.bounty");
            api.RegisterChatCommand("bounties", "Shows a list of Player Bounties", "!bounties", Bounties, "chatcommands.bounties.bounties");

            // Give all players the ability to use the bounty commands
            SDTM.API.Permissions.SetGroupPermission(SDTM.API.Permissions.DefaultRegularGroupName, "chatcommands.bounties.*", true);

        }

        /// <summary>
        /// _params holds the words after the command: _params[0] is the target name and _params[1]
        /// the amount, and any further words are ignored.
        /// </summary>
        public static void Bounty(List<string> _params, ClientInfo _cInfo)
        {
            string currencyName = " " + SDTMPaydayLib.API.Instance.CurrencyName;

            // With fewer than two words the caller gets the usage line and nothing is charged.
            if (_params.Count < 2)
            {
                PlayerUtils.SendChatMessageAs(_cInfo, COLORS.ColorError("Usage: !bounty <playername> <amount>"), COLORS.ColorModName("Bounties"));
                return;
            }

            foreach (string P in _params)
            {
                Log.Out(P);
            }

            // The target is looked up by name; if no player is found, the caller is told and
            // nothing else happens.
            EntityPlayer target = PlayerUtils.GetEntityPlayer(_params[0]);
            if(target == null)
            {
                PlayerUtils.SendChatMessageAs(_cInfo, "Player not found or not Online", COLORS.ColorModName("Bounties"));
            }
            else { 

            //Make sure that the bounty amount is in fact a positive int
            int amount = 0;
                // TryParse rejects non-numeric or out-of-range text, and the amount > 0 check
                // rejects zero and negatives, so "-50" parses but is refused.
                if (Int32.TryParse(_params[1], out amount) && amount > 0)
                {
                    // The client info gives the player id, which is the dictionary key, and the
                    // display name used in the messages.
                    ClientInfo ci = PlayerUtils.GetClientInfo(_params[0]);
                    string steamId = ci.playerId;

                    //take the money upfront
                    if(SDTMPaydayLib.API.Instance.Balance(_cInfo) >= amount)
                    {
                        SDTMPaydayLib.API.Instance.Subtract(_cInfo, amount, true);
                    }
                    else
                    {
                        PlayerUtils.SendChatMessageAs(_cInfo, COLORS.ColorError("Insufficient funds for this bounty"), COLORS.ColorModName("Bounties"));
                        return;
                    }

                    // An existing bounty is raised by the new amount, so 100 stored plus 50
                    // becomes 150; the caller sees both figures and the server sees the new total.
                    if(PaydayBounties.Instance.bounties.ContainsKey(steamId)) {
                        int currentAmount = PaydayBounties.Instance.bounties[steamId];

                        int newAmount = currentAmount + amount;

                        PaydayBounties.Instance.bounties[steamId] = newAmount;
                        PlayerUtils.SendChatMessageAs(_cInfo, "Your bounty of " + amount + currencyName + " has been added for a total of " + newAmount + currencyName + " bounty on " + ci.playerName, COLORS.ColorModName("Bounties"));
                        GameManager.Instance.GameMessageServer(_cInfo, EnumGameMessages.Chat, "The bounty on " + ci.playerName + " has been increased to " + newAmount + currencyName, COLORS.ColorModName("Bounties"));
                    } else { 
                        // The first bounty on a player stores the amount as given.
                        PaydayBounties.Instance.bounties.Add(steamId, amount);
                        PlayerUtils.SendChatMessageAs(_cInfo, "Your bounty of " + amount + currencyName + " has been created for " + ci.playerName, COLORS.ColorModName("Bounties"));
                        GameManager.Instance.GameMessageServer(_cInfo, EnumGameMessages.Chat, "A Bounty of " + amount + currencyName + " has been placed on " + ci.playerName, COLORS.ColorModName("Bounties"));
                    }

                    // Both branches end here, so the saved file matches the dictionary after every
                    // accepted bounty.
                    PaydayBounties.Instance.SaveBounties();
                }
                else
                {
                    PlayerUtils.SendChatMessageAs(_cInfo, COLORS.ColorError("Invalid Bounty Amount"), COLORS.ColorModName("Bounties"));
                }
            } //end else target null
        }

        /// <summary>
        /// The header and separator lines go only to the caller.
        /// </summary>
        public static void Bounties(List<string> _params, ClientInfo _cInfo)
        {
            string currencyName = " " + SDTMPaydayLib.API.Instance.CurrencyName;

            PlayerUtils.SendChatMessageAs(_cInfo, "Active Bounties", COLORS.ColorModName("Bounties"));
            PlayerUtils.SendChatMessageAs(_cInfo, COLORS.ColorModName("--------------------"), COLORS.ColorModName("Bounties"));

            foreach (KeyValuePair<string, int> entry in PaydayBounties.Instance.bounties)
            {
                // Entries whose key yields no client info are skipped, so they stay stored but are
                // not listed.
                ClientInfo ci = PlayerUtils.GetClientInfo(entry.Key);
                if(ci != null)
                {
                // The amount is the message text, and the player's name, shown in cyan, is the
                // sender label.
                PlayerUtils.SendChatMessageAs(_cInfo, entry.Value.ToString() + currencyName, "[00FFFF]" + ci.playerName + COLORS.DEFAULT);
                }
            }

            PlayerUtils.SendChatMessageAs(_cInfo, COLORS.ColorModName("--------------------"), COLORS.ColorModName("Bounties"));
        }


    }
}

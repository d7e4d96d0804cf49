/*
 * Holds the bounty table and keeps it in an XML file in the world's save folder. The table maps a
 * player id to a total amount. The constructor subscribes to player-kill events, loads the file
 * and registers the chat commands. When a victim with a bounty is killed, the killer is paid, the
 * entry is removed and the file is rewritten. Each save rewrites the whole file from the
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Serialization;
using SDTM;
using UnityEngine;

namespace PaydayBounties
{
    public partial class PaydayBounties : ModApiAbstract
    {

        /// <summary>
        /// The path is built when the instance is created: the world mod save dir, then paydaylib,
        /// then bounties.xml.
        /// </summary>
        private string filePath = SDTM.FileUtils.GetCurrentWorldModSaveDir() + Path.DirectorySeparatorChar + "paydaylib" + Path.DirectorySeparatorChar + "bounties.xml";

        public string ChatName = "Bounties";
        public string bountyAddCommandName = "bounty";
        public string bountyListCommandName = "bounties";
        /// <summary>
        /// Read and the Bounty command only store amounts above zero.
        /// </summary>
        public Dictionary<string, int> bounties = new Dictionary<string, int>();
        /// <summary>
        /// Each access looks the mod up by name and casts its ApiInstance; the cast gives null if
        /// that instance is of another type.
        /// </summary>
        public static PaydayBounties Instance
        {
            get
            {
                Mod mod = ModManager.GetMod("PaydayBounties");
                return mod.ApiInstance as PaydayBounties;
            }
        }

        public PaydayBounties()
        {
            API.Events.OnPlayerKilledByPlayer += OnPlayerKilledByPlayer;

            LoadBounties();
            ChatCommands.Init();
        }

        /// <summary>
        /// Only victims with an entry trigger anything; the killer gets the full amount, and
        /// removing the entry means it cannot be collected twice.
        /// </summary>
        public void OnPlayerKilledByPlayer(ClientInfo _victim, ClientInfo _killer)
        {
            if (bounties.ContainsKey(_victim.playerId))
            {
                int amount = bounties[_victim.playerId];
                string currencyName = " " + SDTMPaydayLib.API.Instance.CurrencyName;

                SDTMPaydayLib.API.Instance.Add(_killer, amount, true);
                bounties.Remove(_victim.playerId);
                SaveBounties();
                GameManager.Instance.GameMessageServer(_killer, EnumGameMessages.Chat, _killer.playerName + " has collected the bounty of " + amount + currencyName + " on " + _victim.playerName, COLORS.ColorModName("Bounties"));
            }
        }

        public void LoadBounties()
        {
            // When the file is missing, saving the still-empty dictionary creates a file holding
            // only the root element.
            if (!File.Exists(filePath))
            {
                SaveBounties();
                return;
            }

            XmlDocument xmlDoc = new XmlDocument();

            // Load or parse errors are only logged; entries Read added before the failure stay in
            // the dictionary.
            try
            {
                xmlDoc.Load(filePath);
                Read(xmlDoc.DocumentElement);
            }
            catch (Exception ex)
            {
                Log.Out(ex.Message);
            }
        }

        public void SaveBounties()
        {
            try
            {
                // If the directory cannot be ensured, the error is logged and nothing is written.
                if (SDTM.FileUtils.ensureDirectoryExists(Path.GetDirectoryName(filePath)))
                {
                    // The writer replaces the file's contents on each save.
                    StreamWriter sw = new System.IO.StreamWriter(filePath);

                    sw.WriteLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
                    sw.WriteLine("<PaydayBounties>");
                    Write(sw);
                    sw.WriteLine("</PaydayBounties>");
                    sw.Flush();
                    sw.Close();
                }
                else
                {
                    Log.Out("ERROR CREATING SAVE DIRECTORY: PaydayBounties");
                }
            } catch (Exception e)
            {
                Log.Out(e.Message);
            }
        }

        /// <summary>
        /// Only direct children named "bounty", in any letter case, are used. Each one's text must
        /// parse as an int above zero, or that child is skipped, and the entries are added to the
        /// existing dictionary.
        /// </summary>
        public void Read(XmlNode docNode)
        {
            foreach (XmlNode childNode in docNode.ChildNodes)
            {
                switch (childNode.Name.ToLower())
                {
                    case "bounty":
                        string SteamID = childNode.Attributes.GetNamedItem("steamid").Value;
                        string text = childNode.InnerText;
                        int value = 0;
                        if (Int32.TryParse(text, out value)) {
                            if (value > 0)
                            {
                                bounties.Add(SteamID, value);
                            }
                        }
                        break;
                }
            }
        }

        public void Write(StreamWriter sw)
        {
            foreach (KeyValuePair<string, int> entry in bounties)
            {
                // Each entry becomes one element with a steamid attribute and the amount as text,
                // the shape Read expects.
                sw.WriteLine("\t<bounty steamid=\"" + entry.Key + "\">" + entry.Value.ToString() + "</bounty>\n");
            }
        }
    }
}

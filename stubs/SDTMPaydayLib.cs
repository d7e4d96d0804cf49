// Stand-in for the SDTMPaydayLib server mod: the Payday currency, each player's balance kept in memory by steam id.
using System.Collections.Generic;
using SDTM;

namespace SDTMPaydayLib
{
    public class API
    {
        public static API Instance = new API();

        public string CurrencyName = "Payday Coins";
        private Dictionary<string, int> balances = new Dictionary<string, int>();

        public int Balance(ClientInfo _cInfo)
        {
            int balance = 0;
            balances.TryGetValue(_cInfo.playerId, out balance);
            return balance;
        }

        public void Add(ClientInfo _cInfo, int _amount, bool _notify)
        {
            balances[_cInfo.playerId] = Balance(_cInfo) + _amount;
            if (_notify)
            {
                PlayerUtils.SendChatMessageAs(_cInfo, "Your balance is now " + Balance(_cInfo) + " " + CurrencyName, COLORS.ColorModName("Payday"));
            }
        }

        public void Subtract(ClientInfo _cInfo, int _amount, bool _notify)
        {
            Add(_cInfo, -_amount, _notify);
        }
    }
}

/*
 * Tests the bounty mod end to end through the stubs. Each test loads the mod from the test output
 * folder and joins players with seeded Payday balances. It then sends chat commands or raises the
 * kill event, and checks the captured console text, the mod's bounties map and the saved
 * bounties.xml.
 */
using System;
using System.IO;
using SDTM;
using Xunit;

public class BountyTests
{
    private StringWriter output = new StringWriter();
    private string xmlPath;

    /// <summary>
    /// xUnit builds a new instance for each test, so this runs before every test and resets the
    /// client list and the SDTM and Payday statics, which would otherwise carry over.
    /// </summary>
    public BountyTests()
    {
        // GetCurrentWorldModSaveDir builds on the current directory, so each test gets its own
        // Saves/World folder and bounties.xml.
        Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
        xmlPath = Path.Combine(FileUtils.GetCurrentWorldModSaveDir(), "paydaylib", "bounties.xml");
        // The stubs print with Console.WriteLine, so assertions search this writer's text.
        Console.SetOut(output);
        ConnectionManager.Clients.Clear();
        API.Instance = new API();
        API.Permissions = new Permissions();
        API.Events = new Events();
        SDTMPaydayLib.API.Instance = new SDTMPaydayLib.API();
    }

    private static PaydayBounties.PaydayBounties Load()
    {
        // Runs after the constructor's resets, so whatever the mod registers lands on the fresh
        // API, Permissions and Events objects.
        ModManager.LoadMod(AppContext.BaseDirectory);
        return PaydayBounties.PaydayBounties.Instance;
    }

    private static ClientInfo Join(string _name, string _steamId, int _balance)
    {
        ClientInfo ci = new ClientInfo();
        ci.playerName = _name;
        ci.playerId = _steamId;
        ConnectionManager.Clients.Add(ci);
        // With notify false the starting balance is set without a chat line.
        SDTMPaydayLib.API.Instance.Add(ci, _balance, false);
        return ci;
    }

    private static int Balance(ClientInfo _cInfo)
    {
        return SDTMPaydayLib.API.Instance.Balance(_cInfo);
    }

    [Fact]
    public void StartWritesEmptyFileAndLetsRegularPlayersUseTheCommands()
    {
        Load();
        // This test grants no permission itself, so the list header, rather than "You may not use
        // !bounties", shows the regular group was granted it during Load.
        API.Instance.ChatMessage(Join("Alice", "111", 0), "!bounties");

        Assert.Contains("[Alice] [FFA500]Bounties[-]: Active Bounties", output.ToString());
        Assert.DoesNotContain("<bounty", File.ReadAllText(xmlPath));
    }

    [Fact]
    public void BountyIsPaidUpFrontAddsUpAndIsSaved()
    {
        PaydayBounties.PaydayBounties mod = Load();
        ClientInfo alice = Join("Alice", "111", 500);
        Join("Bob", "222", 0);

        API.Instance.ChatMessage(alice, "!bounty Bob 100");
        API.Instance.ChatMessage(alice, "!bounty Bob 50");

        // 500 less 100 and 50 paid up front leaves 350, and both bounties add up under Bob's steam
        // id 222.
        Assert.Equal(350, Balance(alice));
        Assert.Equal(150, mod.bounties["222"]);
        Assert.Contains("[Alice] [FFA500]Bounties[-]: Your bounty of 100 Payday Coins has been created for Bob", output.ToString());
        // The new bounty is answered to Alice alone; the increase is broadcast, which
        // GameMessageServer prints with [all].
        Assert.Contains("[all] [FFA500]Bounties[-]: The bounty on Bob has been increased to 150 Payday Coins", output.ToString());
        Assert.Contains("<bounty steamid=\"222\">150</bounty>", File.ReadAllText(xmlPath));
    }

    [Fact]
    public void RefusedBountiesLeaveBalanceAndBounties()
    {
        PaydayBounties.PaydayBounties mod = Load();
        ClientInfo alice = Join("Alice", "111", 500);
        Join("Bob", "222", 0);

        // Each line fails a different check: no amount, Carol never joined, a negative amount, and
        // 600 above Alice's 500.
        API.Instance.ChatMessage(alice, "!bounty Bob");
        API.Instance.ChatMessage(alice, "!bounty Carol 10");
        API.Instance.ChatMessage(alice, "!bounty Bob -5");
        API.Instance.ChatMessage(alice, "!bounty Bob 600");

        Assert.Contains("Usage: !bounty <playername> <amount>", output.ToString());
        Assert.Contains("Player not found or not Online", output.ToString());
        Assert.Contains("Invalid Bounty Amount", output.ToString());
        Assert.Contains("Insufficient funds for this bounty", output.ToString());
        Assert.Equal(500, Balance(alice));
        Assert.Empty(mod.bounties);
    }

    [Fact]
    public void LoadSkipsBadValuesAndListShowsOnlineBounties()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(xmlPath));
        // Of four saved entries, abc does not parse and -3 is negative, so only 222 and 999 load.
        File.WriteAllText(xmlPath, "<PaydayBounties><bounty steamid=\"222\">150</bounty><bounty steamid=\"333\">abc</bounty><bounty steamid=\"444\">-3</bounty><bounty steamid=\"999\">40</bounty></PaydayBounties>");
        PaydayBounties.PaydayBounties mod = Load();
        Join("Bob", "222", 0);

        API.Instance.ChatMessage(Join("Carol", "333", 0), "!bounties");

        Assert.Equal(2, mod.bounties.Count);
        Assert.Contains("[Carol] [00FFFF]Bob[-]: 150 Payday Coins", output.ToString());
        // The 40 on steam id 999 is not listed, since no joined player has that id.
        Assert.DoesNotContain("40 Payday Coins", output.ToString());
    }

    [Fact]
    public void KillerCollectsTheBountyAndAKillWithoutOneChangesNothing()
    {
        PaydayBounties.PaydayBounties mod = Load();
        ClientInfo bob = Join("Bob", "222", 0);
        ClientInfo carol = Join("Carol", "333", 0);
        API.Instance.ChatMessage(Join("Alice", "111", 500), "!bounty Bob 150");

        // Carol kills Bob and collects his 150; then Bob kills Carol, who has no bounty, so Bob
        // stays at 0.
        API.Events.OnPlayerKilledByPlayer(bob, carol);
        API.Events.OnPlayerKilledByPlayer(carol, bob);

        Assert.Equal(150, Balance(carol));
        Assert.Equal(0, Balance(bob));
        Assert.Empty(mod.bounties);
        // Collecting removes the bounty and rewrites the file without entries.
        Assert.DoesNotContain("<bounty", File.ReadAllText(xmlPath));
        Assert.Contains("[all] [FFA500]Bounties[-]: Carol has collected the bounty of 150 Payday Coins on Bob", output.ToString());
    }
}

/*
 * Tests drive the private static Program through reflection: each test starts by calling its
 * initalize, helpers read its fields and call its methods, and click feeds WindowControls the
 * mouse states a real press passes through. Assertions read the captions of labels and buttons to
 * check the active conversation, the offered replies, friend levels and the active window. Tests
 * change shared static state, so they run one at a time.
 */
using System.Linq;
using System.Reflection;
using FBGFX;
using Xunit;

// Program and WindowControls are static: the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FBGFXDemo.Tests
{
    /// <summary>
    /// One test for each thing the game offers, through Program's own initalize and the
    /// controls it creates, clicked the way Main hands them the mouse.
    /// </summary>
    public class ProgramTests
    {
        const string sRoxy = "Roxysurfergurl9266";

        public ProgramTests()
        {
            // xUnit makes a new instance for every test, so initalize runs before each one.
            call("initalize");
        }

        #region Helpers
        static T get<T>(string name)
        {
            // A misspelled name makes GetField return null, and the GetValue call then throws.
            return (T)typeof(Program).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }

        static void call(string name)
        {
            // Invoke passes no arguments, so the named method must take none.
            typeof(Program).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        }

        static Window activeWindow()
        {
            // activeWindow is private to WindowControls and has no getter.
            return (Window)typeof(WindowControls).GetField("activeWindow", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }

        /// <summary>
        /// moves the mouse over the button, presses the left button and lets it go
        /// </summary>
        static void click(GameButton btn)
        {
            // A point one pixel inside the top-left corner is inside contains' half-open bounds
            // for any button over one pixel wide and tall.
            fbgfx.MouseInfo mouse = new fbgfx.MouseInfo { x = btn.bounds.left + 1, y = btn.bounds.top + 1 };
            // Checking first with no button down clears the shared bLeftWasDown, so the next press
            // counts as new even if an earlier test left it set.
            WindowControls.CheckControls(mouse);
            mouse.buttons = fbgfx.MouseButtons.left;
            WindowControls.CheckControls(mouse);
            mouse.buttons = 0;
            // Letting go lets the next click's press count as new.
            WindowControls.CheckControls(mouse);
        }

        static void click(string button, int i)
        {
            click(get<GameButton[]>(button)[i]);
        }

        static string title()
        {
            return get<Label>("lblConvoTitle").caption;
        }

        /// <summary>
        /// the message lines that hold text
        /// </summary>
        static string[] lines()
        {
            // Empty captions are unused message lines and are dropped.
            return get<Label[]>("lblMessageLines").Select(lbl => lbl.caption).Where(s => s != "").ToArray();
        }

        /// <summary>
        /// the captions of the reply buttons in the main window, as often as it holds them
        /// </summary>
        static string[] replies()
        {
            Window wndMain = get<Window>("wndMain");
            // A button counts once each time wndMain holds it, in btnMessages order, so reply
            // buttons taken out of the window drop out.
            return get<GameButton[]>("btnMessages").SelectMany(btn => wndMain.controls.Where(c => c == btn)).Select(c => c.caption).ToArray();
        }
        #endregion

        [Fact]
        public void startShowsTheFriendsAndTheFirstConversation()
        {
            Assert.Equal(new[] { sRoxy, "Johnny", "Tim" }, get<GameButton[]>("btnUsers").Select(btn => btn.caption));
            Assert.Equal("Conversation with: " + sRoxy, title());
            Assert.Equal(new[] { sRoxy + ": Hey, you ready for the test tomorrow?" }, lines());
            Assert.Equal(new[] { "Not really" }, replies());
            Assert.Same(get<Window>("wndMain"), activeWindow());
        }

        [Fact]
        public void friendButtonOpensThatConversation()
        {
            click("btnUsers", 1);
            // A second click on the same friend still leaves one start line, as asserted below.
            click("btnUsers", 1);
            Assert.Equal("Conversation with: Johnny", title());
            Assert.Equal(new[] { "Johnny: What do you want?" }, lines());
            // the third reply needs the first friend at level 1
            Assert.Equal(new[] { "Nothing...", "2 Antenas are getting married on the roof..." }, replies());

            // Raising the level only shows the hidden reply once the friend's replies are built
            // again by the next click.
            get<Person[]>("users")[0].level = 1;
            click("btnUsers", 1);
            Assert.Equal("I heard you're not too good at math", replies()[2]);
        }

        [Fact]
        public void replyAddsBothLinesKeepsTenAndOffersTheNextReplies()
        {
            click("btnMessages", 0);
            Assert.Equal(new[] { sRoxy + ": Hey, you ready for the test tomorrow?", "You: Not really", sRoxy + ": Want to study togather?" }, lines());
            Assert.Equal(new[] { "Sure give me a question", "Nah, I'm fine" }, replies());

            // the first friend's level grows when "((x^(e+1))/(e+1))+C" is picked, not when it is listed
            click("btnMessages", 0);
            // Two more picks lead to a node that lists the level-raising reply.
            click("btnMessages", 0);
            // Switching friends keeps the first friend's place in her conversation.
            click("btnUsers", 0);
            Assert.Equal(0, get<Person[]>("users")[0].level);
            click("btnMessages", 2);
            Assert.Equal(1, get<Person[]>("users")[0].level);

            // five replies deep in Tim's conversation, once Johnny's level allows the fourth
            get<Person[]>("users")[1].level = 1;
            click("btnUsers", 2);
            foreach (int i in new[] { 1, 2, 0, 1, 1 })
                click("btnMessages", i);
            string[] shown = lines();
            // The start line plus two lines for each of five replies makes 11; only ten are kept,
            // so the first is dropped.
            Assert.Equal(10, shown.Length);
            Assert.Equal("You: Just chillin.", shown[0]);
            Assert.StartsWith("Tim: Thanks for warning me", shown[9]);
            // The last reply leads to a node with no replies.
            Assert.Empty(replies());
        }

        [Fact]
        public void logoutResetsTheConversationsAndFadesBackKeepingLevels()
        {
            get<Person[]>("users")[0].level = 1;
            click("btnMessages", 0);

            // Logout happens after one reply with the first friend at level 1.
            click(get<GameButton>("btnLogout"));
            Assert.Equal("Conversation with: " + sRoxy, title());
            Assert.Equal(new[] { sRoxy + ": Hey, you ready for the test tomorrow?" }, lines());
            Assert.All(get<Person[]>("users"), p => Assert.Same(p.responceTree.start, p.curNode));
            Assert.Null(activeWindow());
            // No window is active during the fade, so this click fires nothing and the title stays
            // the same.
            click("btnUsers", 1);
            Assert.Equal("Conversation with: " + sRoxy, title());

            // The cap of 300 ticks ends the loop if the main window never comes back.
            for (int i = 0; i < 300 && activeWindow() == null; i++)
                call("runGameTick");
            Assert.Same(get<Window>("wndMain"), activeWindow());

            // Reply clicks work again once the main window is back.
            click("btnMessages", 0);
            click("btnMessages", 0);
            Assert.Equal(new[] { "y=4x", "uuuh, m=3, y=6,x=2,b=0" }, replies());
        }

        [Fact]
        public void infoButtonOpensTheInfoWindowAndXClosesIt()
        {
            // Clicking info makes the info window the active one; its close button returns to the
            // main window.
            click(get<GameButton>("btnInfo"));
            Assert.Same(get<Window>("wndUserInfo"), activeWindow());
            click(get<GameButton>("btnClose"));
            Assert.Same(get<Window>("wndMain"), activeWindow());
        }
    }
}

/*
 * Runs a small chat game in a graphics window, where three contacts each hold a branching reply
 * tree and the player picks replies from up to three buttons. Main opens the screen, calls
 * initalize, then loops: up to five fixed 60 Hz logic ticks for mouse, keys, callbacks and the
 * fade animation, followed by one rendered frame. The callbacks move the active user's current
 * node, add its repIncrease to that user's level, and rebuild the ten message labels and reply
 * buttons through loadMessages. All state lives in static fields shared by every method, so
 * initalize must finish before the first tick.
 */
using System;
using System.Collections.Generic;
using FBGFX;
using WinAPI;
using System.Windows.Forms;
using System.Threading;
using Newtonsoft.Json;

namespace FBGFXDemo
{
    static class Program
    {
        /// <summary>
        /// Screen size in pixels; 512 and 384, used when placing full-screen images, are half of
        /// these values.
        /// </summary>
        const int SCREEN_WIDTH = 1024;
        const int SCREEN_HEIGHT = 768;

        /// <summary>
        /// Layout grid unit in pixels: each control position is a multiple of these, e.g. 85 *
        /// CELLS_X = 680 px across. They are floats so fractional sizes such as 6.5f * CELLS_Y
        /// work.
        /// </summary>
        const float CELLS_X = 8;
        const float CELLS_Y = 6;

        /// <summary>
        /// Number of visible conversation lines, and also the size at which each history queue is
        /// trimmed in SelectPrompt.
        /// </summary>
        const int MAX_MESSAGE_LINES = 10;

        public class COORD
        {
            public int X = 0;
            public int Y = 0;
        }

        #region Globals
        //the different windows to be drawn
        static Window wndMain, wndUserInfo;

        //the different fonts used
        static FBGFX.fbgfx.Font fntTitle, fntMessages;

        //images to display as backgrounds
        unsafe static FBGFX.fbgfx.IMAGE* imgBackground,imgBlack;

        //close button
        static GameButton btnClose;

        //data
        static int iActiveUser;
        /// <summary>
        /// Filled from people.json in loadAssets; indices 0 to 2 are used with the same index into
        /// btnUsers, qsMsgHistory and iTotalMessages.
        /// </summary>
        static Person[] users;

        //Main window
        static Label lblUserNames, lblConvoTitle;
        /// <summary>
        /// One history queue per user, indexed like users and btnUsers; oldest lines are dequeued
        /// first.
        /// </summary>
        static Queue<string>[] qsMsgHistory = new Queue<string>[3];
        static int[] iTotalMessages = new int[3];
        static Label[] lblMessageLines = new Label[MAX_MESSAGE_LINES];

        static GameButton[] btnUsers = new GameButton[3];
        static GameButton[] btnMessages = new GameButton[3];
        static GameButton btnInfo,btnLogout;
        #endregion

        #region Main Logic Functions
        /// <summary>
        /// initalize variables and function 
        /// </summary>
        static void initalize()
        {
            //set up tweets
            for (int i = 0; i < qsMsgHistory.Length; i++)
                qsMsgHistory[i] = new Queue<string>(MAX_MESSAGE_LINES);

            // The windows must exist before the create*Window calls add controls to them.
            wndMain = new Window();
            wndUserInfo = new Window();

            // Order matters: fonts must exist before the labels are built, users must be loaded
            // before the user buttons read their names, and LoadAnswers must set each responceTree
            // before curNode is reset to its start.
            createFonts();
            loadAssets();
            createMainWindow();
            createUserInfoWindow();
            LoadAnswers();

            // Every LoadAsync on the shared player raises LoadCompleted, and this handler plays
            // the sound, so a sound plays only once its file has finished loading and only after
            // this line has run.
            player.LoadCompleted += new System.ComponentModel.AsyncCompletedEventHandler(PlaySoundAsync);

            WindowControls.setActiveWindow(wndMain);
            iActiveUser = 0;

            for(int i=0;i<users.Length;i++)
                users[i].curNode = users[i].responceTree.start;

            // Seeds each history with the opening line of that user's tree, e.g. "name: " plus
            // start.response.
            for (int i = 0; i < btnUsers.Length; i++)
            {
                qsMsgHistory[i].Clear();
                qsMsgHistory[i].Enqueue(users[i].name + ": " + users[i].responceTree.start.response);
            }

            loadMessages();
        }

        /// <summary>
        /// called every tick of the game
        /// </summary>
        static void runGameTick()
        {
            // Runs every tick; the fade only advances while doDayRestart is set.
            checkStaticKeys();

            if (doDayRestart)
                NewDayAnimation();
        }
        #endregion

        #region Callbacks
        /// <summary>
        /// callback for selecting a conversation -only meant to be used by btnUsers buttons!!!
        /// </summary>
        /// <param name="btn">button pressed</param>
        static void SelectConvo(GameButton btn)
        {
            #region play sound
            player.SoundLocation = @"res/sfx/Mouse_Click.wav";
            player.LoadAsync();
            #endregion

            // Linear search for the pressed button; its index becomes the active conversation.
            iActiveUser = 0;
            // An unknown button leaves iActiveUser at btnUsers.Length.
            while (iActiveUser < btnUsers.Length && btnUsers[iActiveUser] != btn)
                iActiveUser++;

            loadMessages();
        }

        /// <summary>
        /// callback for selecting a reply -only meant to be used by btnMessages buttons!!!
        /// </summary>
        /// <param name="btn">button pressed</param>
        static void SelectPrompt(GameButton btn)
        {
            #region play sound
            player.SoundLocation = @"res/sfx/Keyboard_Typing.wav";
            player.LoadAsync();
            #endregion

            //get button id
            int id = 0;
            // Empty loop body: id ends at the matching index, or at 3 when the button is not one
            // of btnMessages, in which case the switch below leaves curNode unchanged.
            for (id = 0; id < btnMessages.Length && btnMessages[id] != btn; id++) ;

            //get the next node in the conversation tree
            switch (id)
            {
                // Button positions 0, 1 and 2 follow the left, middle and right child of the
                // current node.
                case 0:
                    users[iActiveUser].curNode = users[iActiveUser].curNode.left;
                    break;
                case 1:
                    users[iActiveUser].curNode = users[iActiveUser].curNode.middle;
                    break;
                case 2:
                    users[iActiveUser].curNode = users[iActiveUser].curNode.right;
                    break;
            }

            //the picked reply earns its reputation
            users[iActiveUser].level += users[iActiveUser].curNode.repIncrease;

            //check to see if enough messages can be added to the front of the queue
            int iCounter = (qsMsgHistory[iActiveUser].Count) + 1 + 1 - lblMessageLines.Length; //one +1 for the user's reply, one for the response
            for (id = iCounter; id > 0; id--)
                qsMsgHistory[iActiveUser].Dequeue();

            //add response as well as the users reply
            qsMsgHistory[iActiveUser].Enqueue("You: " + users[iActiveUser].curNode.key);
            qsMsgHistory[iActiveUser].Enqueue(users[iActiveUser].name + ": " + users[iActiveUser].curNode.response);

            //load these messages into the boxes
            loadMessages();
        }

        /// <summary>
        /// callback for logging out -only meant to be used by btnLogout button!!!
        /// </summary>
        /// <param name="btn">button pressed</param>
        static void LogOut(GameButton btn)
        {
            #region play sound
            // Starts the fade-to-black and clears the active window; the conversation reset below
            // happens at once, while the fade runs on later ticks.
            StartNewDay();
            #endregion

            //logout of everyones accounts
            for (int i = 0; i < users.Length; i++)
                users[i].curNode = users[i].responceTree.start;

            //after logout reset the message system
            iActiveUser = 0;
            for (int i = 0; i < btnUsers.Length; i++)
            {
                qsMsgHistory[i].Clear();
                qsMsgHistory[i].Enqueue(users[i].name + ": " + users[i].responceTree.start.response);
            }

            loadMessages();
        }

        /// <summary>
        /// callback for switching windows
        /// </summary>
        /// <param name="btn">button pressed</param>
        static void SwitchWindow(GameButton btn)
        {
            #region play sound
            player.SoundLocation = @"res/sfx/Mouse_Click.wav";
            player.LoadAsync();
            #endregion

            // btnInfo and btnClose share the same grid position, so one spot toggles between the
            // two windows.
            if (btn == btnInfo)
                WindowControls.setActiveWindow(wndUserInfo);
            else if (btn == btnClose)
                WindowControls.setActiveWindow(wndMain);
        }
        
        /// <summary>
        /// check reqs for a node... not graceful but works
        /// </summary>
        /// <param name="node">node to check</param>
        /// <returns>if the node passes</returns>
        static bool reqCheck(Node node)
        {
            // A node with no personRequired always passes. Otherwise it passes only if
            // personRequired is, by reference, one of users[0..2] and that user's level is at
            // least requiredLevel; any other person makes it fail. Example: requiredLevel 1 for
            // users[0] fails at level 0 and passes once a reply with repIncrease 1 has been picked
            // in users[0]'s conversation.
            if (node.personRequired != null)
            {
                if (node.personRequired == users[0])
                {
                    if (users[0].level >= node.requiredLevel) return true;
                }
                else if (node.personRequired == users[1])
                {
                    if (users[1].level >= node.requiredLevel) return true;
                }
                else if (node.personRequired == users[2])
                {
                    if (users[2].level >= node.requiredLevel) return true;
                }

                return false;
            }

            return true;
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// load messages into the correct containers
        /// </summary>
        static void loadMessages()
        {
            // Rebuilds the visible state of the active conversation from iActiveUser, curNode and
            // the history queue; every callback ends by calling it.
            lblConvoTitle.caption = "Conversation with: " + users[iActiveUser].name;

            //add children answers
            Node[] children = users[iActiveUser].curNode.getChildResponseAsNode();
            // Button i shows children[i], so the order of getChildResponseAsNode must match the
            // left, middle, right order used in SelectPrompt. Missing or locked children have
            // their button removed from wndMain, so only reachable replies can be clicked.
            for (int i = 0; i < btnMessages.Length; i++)
            {
                if (children[i] != null && reqCheck(children[i]))
                {
                    btnMessages[i].caption = children[i].key;
                    wndMain.addControl(btnMessages[i]);
                }
                else
                {
                    btnMessages[i].caption = "";
                    wndMain.removeControl(btnMessages[i]);
                }
            }

            #region Messages
            {
                //put text into containers
                string[] aMessages = qsMsgHistory[iActiveUser].ToArray();
                // Lines fill from the top, oldest first; labels past the end of the queue are
                // blanked so text from a longer conversation does not remain.
                for (int i = 0; i < lblMessageLines.Length; i++)
                {
                    //check if the end of the queue has been reached
                    if (i < aMessages.Length)
                        lblMessageLines[i].caption = aMessages[i];
                    else
                        lblMessageLines[i].caption = "";
                }
            }
            #endregion
        }
        #endregion

        #region Initialization Functions
        /// <summary>
        /// Create Fonts and various settings for buttons
        /// </summary>
        static void createFonts()
        {
            // Both fonts are created before the labels that take them, with colors given as 32-bit
            // ARGB values.
            fntTitle = new FBGFX.fbgfx.Font("Vendera", 25, 0xFFFFFFFF, 0, 0);
            fntMessages = new FBGFX.fbgfx.Font("Comic Sans MS", 12, 0xFF000000, 0, 0);
        }

        /// <summary>
        /// Loads all graphics from the disc into memory
        /// </summary>
        unsafe static void loadAssets()
        {
            // users is filled here, before createMainWindow reads users[i].name.
            users = Person.loadFromConfig(@"res\json\people.json");
            imgBackground = FBGFX.fbgfx.LoadPNG(@"res\gfx\background.png");
            FBGFX.fbgfx.IMAGE* imgMask = FBGFX.fbgfx.LoadPNG(@"res\gfx\logout.png");
            // A full-screen opaque black image; logout.png is drawn onto it scaled to the screen
            // size, and the loaded PNG is freed right away because only the composed image is
            // kept.
            imgBlack = fbgfx.ImageCreate(SCREEN_WIDTH, SCREEN_HEIGHT,0xFF000000);
            fbgfx.ScalePut32(imgBlack, imgMask, 512, 384, SCREEN_WIDTH, SCREEN_HEIGHT, 0xFFFF00FF);
            fbgfx.DestroyPNG(imgMask);
        }

        /// <summary>
        /// creates the user info window
        /// </summary>
        static void createUserInfoWindow()
        {
            // Same position and size as btnInfo in the main window.
            btnClose = new GameButton(85 * CELLS_X, 7 * CELLS_Y, 6 * CELLS_X, 6 * CELLS_Y, "X", SwitchWindow);
            wndUserInfo.addControl(btnClose);
        }

        /// <summary>
        /// creates the main window
        /// </summary>
        static void createMainWindow()
        {
            //top labels
            lblUserNames = new Label(10 * CELLS_X, 7 * CELLS_Y, 16 * CELLS_X, 6 * CELLS_Y, "Friends:", fntTitle);
            wndMain.addControl(lblUserNames);
            // The placeholder caption is replaced by loadMessages at the end of initalize.
            lblConvoTitle = new Label(27 * CELLS_X, 7 * CELLS_Y, 57 * CELLS_X, 6 * CELLS_Y, "Conversation with: Roxysurfergurl9266", fntTitle);
            wndMain.addControl(lblConvoTitle);

            //top buttons
            btnInfo = new GameButton(85 * CELLS_X, 7 * CELLS_Y, 6 * CELLS_X, 6 * CELLS_Y, "?", SwitchWindow);
            wndMain.addControl(btnInfo);
            btnLogout = new GameButton(10 * CELLS_X, 89 * CELLS_Y, 16 * CELLS_X, 6.5f * CELLS_Y, "Logout", LogOut);
            wndMain.addControl(btnLogout);

            #region Pannels
            //bottom panels
            int iSelectY = 14;
            // Three contact buttons stacked at grid rows 14, 20 and 26, each 6 rows high, so they
            // touch.
            for (int i = 0; i < btnUsers.Length; i++)
            {
                btnUsers[i] = new GameButton(10 * CELLS_X, iSelectY * CELLS_Y, 16 * CELLS_X, 6 * CELLS_Y, users[i].name, SelectConvo);
                wndMain.addControl(btnUsers[i]);

                iSelectY += 6;
            }

            iSelectY = 75;
            // Reply buttons at grid rows 75, 82 and 89, 7 rows apart for buttons 6.5 rows high,
            // which leaves half a row between them.
            for (int i = 0; i < btnMessages.Length; i++)
            { 
                btnMessages[i] = new GameButton(27 * CELLS_X, iSelectY * CELLS_Y, 75 * CELLS_X, 6.5f * CELLS_Y, "Is this the correct option to select?", SelectPrompt);
                wndMain.addControl(btnMessages[i]);

                iSelectY += 7;
            }

            //middle panel
            ButtonStyle s = new ButtonStyle();
            s.bgColor = 0xFFE0E0E0;
            s.button3DStyle = false;
            s.borderWidth = 1;
            s.font = fntMessages;

            iSelectY = 14;
            // Ten message labels at grid rows 14 to 68 in steps of 6; their "Line" captions are
            // overwritten by loadMessages.
            for (int i = 0; i < lblMessageLines.Length; i++)
            {
                lblMessageLines[i] = new Label(27 * CELLS_X, iSelectY * CELLS_Y, 75 * CELLS_X, 6 * CELLS_Y, "Line " + i, fntMessages);
                lblMessageLines[i].style = s;
                wndMain.addControl(lblMessageLines[i]);

                iSelectY += 6;
            }
            #endregion
        }
        #endregion
        #region New day animation stuff

        /// <summary>
        /// Fade state: doDayRestart gates NewDayAnimation, startingNewDayAnimation picks fade-in or
        /// fade-out, and iDayRestartCounter is the alpha used in renderFrame.
        /// </summary>
        static bool doDayRestart = false;
        static bool startingNewDayAnimation;
        static int iDayRestartCounter;

        /// <summary>
        /// starts the new day animation
        /// </summary>
        static void StartNewDay()
        {
            doDayRestart = true;
            startingNewDayAnimation = true;
            iDayRestartCounter = 0;

            // No window is active during the fade; NewDayAnimation restores wndMain when the
            // counter returns to 0.
            WindowControls.setActiveWindow(null);
        }

        /// <summary>
        /// creates the new day animation for the windows
        /// </summary>
        static void NewDayAnimation()
        {
            if (startingNewDayAnimation)
            { 
                // Fade-in goes from 0 to 254 in steps of 2, taking 127 ticks (about 2.1 s at 60
                // ticks per second); the yawn plays on the 64th tick, when the counter is 128. The
                // tick after 254 is reached switches to fade-out.
                if (iDayRestartCounter < 254)
                {
                    iDayRestartCounter += 2;

                    if (iDayRestartCounter == 128)
                    {
                        #region play sound
                        player.SoundLocation = @"res/sfx/Yawn.wav";
                        player.LoadAsync();
                        #endregion
                    }
                }
                else
                {
                    startingNewDayAnimation = false;
                }
            }
            else
            { 
                // Fade-out takes 127 ticks back to 0; the tick after that ends the animation,
                // gives input back to wndMain and plays the startup sound.
                if (iDayRestartCounter > 0)
                {
                    iDayRestartCounter -= 2;
                }
                else
                {
                    iDayRestartCounter = 0;
                    doDayRestart = false;
                    WindowControls.setActiveWindow(wndMain);

                    #region play sound
                    player.SoundLocation = @"res/sfx/System_Starting.wav";
                    player.LoadAsync();
                    #endregion
                }
            }
        }
        #endregion

        #region Graphics Functions
        /// <summary>
        /// renders all images to the scrren
        /// </summary>
        unsafe static void renderFrame()
        {
            //render images
            FBGFX.fbgfx.ScalePut32(imgBackground, 512, 384, SCREEN_WIDTH, SCREEN_HEIGHT, 0xFFFF00FF);
            if (iDayRestartCounter > 0)
            {
                // iDayRestartCounter (0 to 254) is the alpha for the black overlay, so the screen
                // darkens to almost fully black at the fade's peak.
                FBGFX.fbgfx.Put(0, 0, imgBlack, FBGFX.fbgfx.DrawMode.ALPHA, iDayRestartCounter);
            }
            // The frame rate is drawn last so it sits above the background and the overlay.
            if (bShowFrameRate)
                FBGFX.fbgfx.DrawString(0, 0, iFrameRate.ToString(), 0xFFFFFFFF);
        }
        #endregion

        #region Cool down stuff
        /// <summary>
        /// Per-key cooldowns in ticks; a key is ignored while its entry is above zero.
        /// </summary>
        private static int[] iKeyCoolDown = new int[256];
        private static int[] iAltKeyCoolDown = new int[255];
        private static int iFrameRate = 0;
        private static bool bShowFrameRate = true;

        private static void checkStaticKeys()
        {
            // Keys.Menu is the Alt key, so Alt+F toggles the frame-rate display. The 20-tick
            // cooldown (a third of a second at 60 ticks per second) stops a held key from toggling
            // on every tick.
            if (Program.Multikey(Keys.Menu))
            {
                if (Program.Multikey(Keys.F) && iAltKeyCoolDown['f'] <= 0)
                {
                    bShowFrameRate = !bShowFrameRate;
                    iAltKeyCoolDown['f'] = 20;
                }
            }

            // Counts every cooldown down by one per tick.
            for (int i = 0; i < iAltKeyCoolDown.Length; i++)
            {
                if (iAltKeyCoolDown[i] > 0)
                    iAltKeyCoolDown[i]--;
                if (iKeyCoolDown[i] > 0)
                    iKeyCoolDown[i]--;
            }
        }
        #endregion

        #region sound crap
        /// <summary>
        /// Shared by every sound call; setting SoundLocation and calling LoadAsync replaces
        /// whatever was loaded before.
        /// </summary>
        private static System.Media.SoundPlayer player = new System.Media.SoundPlayer();

        private static void PlaySound(string sFilename)
        {
        }

        private static void PlaySoundThread(string sFile)
        {
            // This local player shadows the shared field, and PlaySync blocks the calling thread
            // until the sound has finished.
            System.Media.SoundPlayer player = new System.Media.SoundPlayer();
            player.SoundLocation = sFile;
            player.PlaySync();
        }

        /// <summary>
        /// LoadCompleted handler wired in initalize; it plays the file the shared player has just
        /// loaded.
        /// </summary>
        private static void PlaySoundAsync(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            player.Play();
        }
        #endregion

        #region AI
        /// <summary>
        /// Builds each conversation as a tree of Nodes in which each Node holds the player's reply
        /// text and the contact's response. The start node's response is the first line shown.
        /// setRequirment hides a node in reqCheck until the given person reaches the given level,
        /// and repIncrease is added to the active user's level when that reply is picked.
        /// </summary>
        private static void LoadAnswers()
        {
            Person Me = users[0];
            Person Johnny = users[1];
            Person Tim = users[2];
            #region Tim
            Tree ConvoTim = new Tree("NULL", "Hey, you ready for the test tomorrow?");

            ConvoTim.start.left = new Node("Not really", "Want to study togather?");

            ConvoTim.start.left.left = new Node("Sure give me a question", "See if you can solve this problem: whats the eq for a tanget line crossing through (1,4) and (3,12)");

            ConvoTim.start.left.middle = new Node("Nah, I'm fine", "Alright then, good luck tomorrow!");

            ConvoTim.start.left.left.middle = new Node("uuuh, m=3, y=6,x=2,b=0", "Nope its y=4x, you really need to study more");
            // Visible only once users[0] has level 1 or more.
            ConvoTim.start.left.left.middle.setRequirment(Me, 1);

            ConvoTim.start.left.left.middle.right = new Node("I agree", "I feel bad for you, i use my magic powers to bless you with the ability to know math now");
            ConvoTim.start.left.left.middle.right.repIncrease = 2;

            ConvoTim.start.left.left.left = new Node("y=4x", "That one was easy, here a harder one. Whats The integral of x^e");

            ConvoTim.start.left.left.left.right = new Node("((x^(e+1))/(e+1))+C", "wow your pretty smart, i thought you were a cheater like Tim. hes trash at math");
            ConvoTim.start.left.left.left.right.repIncrease = 1;
            #endregion

            #region Johnny
            Tree ConvoJohnny = new Tree("Hello young person", "What do you want?");

            ConvoJohnny.start.left = new Node("Nothing...", "Then screw off!");

            //rizz
            ConvoJohnny.start.middle = new Node("2 Antenas are getting married on the roof...", "I'm not in the mood for your crappy jokes!");
            ConvoJohnny.start.middle.left = new Node("Oh... ok", "...");
            ConvoJohnny.start.middle.middle = new Node("ceremony wan't much, but the reception was great!", "screw off!");

            //trash
            ConvoJohnny.start.right = new Node("I heard you're not too good at math", "Yea and?");

            // Locks this whole branch until users[0] has level 1; the middle child below also
            // needs level 2.
            ConvoJohnny.start.right.setRequirment(Me, 1);

            ConvoJohnny.start.right.left = new Node("oh, never mind", "That's what I though!");
            ConvoJohnny.start.right.middle = new Node("Do you need help with some homework?", "Ok dummy, whats the integral of cos2x");

            ConvoJohnny.start.right.middle.setRequirment(Me, 2);

            ConvoJohnny.start.right.middle.middle = new Node("oh, I dunno", "Not so smart after all I see!");
            ConvoJohnny.start.right.middle.left = new Node("(1/2)sin(2x)+C", "Ok dummy, then whats the derivitive of (1/2)sin(2x)");
            ConvoJohnny.start.right.middle.left.middle = new Node("oh, I dunno", "Not so smart after all I see!");
            ConvoJohnny.start.right.middle.left.left = new Node("cos2x", "your not to bad, Whats 153/7 using integer division");
            ConvoJohnny.start.right.middle.left.left.middle = new Node("oh, I dunno", "Not so smart after all I see!");
            ConvoJohnny.start.right.middle.left.left.left = new Node("21", "ok nerd, Whats 153/7 using noraml division");
            ConvoJohnny.start.right.middle.left.left.left.middle = new Node("oh, I dunno", "Not so smart after all I see!");
            ConvoJohnny.start.right.middle.left.left.left.left = new Node("26", "Thanks for the help dummy, did you hear about the party");
            ConvoJohnny.start.right.middle.left.left.left.left.left = new Node("What party?", "HA! I guess you weren't cool enough to get invited!");
            ConvoJohnny.start.right.middle.left.left.left.left.middle = new Node("The party at 9pm?", "Yea, im going to that one, But im going at 11. I need to take out some \"trash\"");

            // Shown only after users[2] has level 1, which in users[2]'s own conversation comes
            // from the repIncrease 1 reply "What time is it at?".
            ConvoJohnny.start.right.middle.left.left.left.left.middle.setRequirment(Tim, 1);
            #endregion

            #region Me
            Tree ConvoMe = new Tree("Hey", "whats up");

            ConvoMe.start.middle = new Node("Just chillin.", "You going to the party?");
            ConvoMe.start.middle.right = new Node("What time is it at?", "9pm");
            ConvoMe.start.middle.right.repIncrease = 1;
            ConvoMe.start.middle.right.left = new Node("Do you know anyone going?", "Johnny is going, do you know anyone going?");
            ConvoMe.start.middle.right.left.middle = new Node("Tim is coming i hear", "I dislike Tim, I heard he wanted to fight me.");
            ConvoMe.start.middle.right.left.middle.setRequirment(Johnny, 1);
            ConvoMe.start.middle.right.left.left = new Node("Not that I've heard", "Ah, alright then");
            ConvoMe.start.middle.right.left.middle.middle = new Node("Hey you shouldnt come, they said there were taking out the trash before the party, that might mean you", "Thanks for warning me, you saved my soul. You are now free to live your life as the timeline has been restored");
            #endregion

            // These trees become the conversations shown for each user index: users[1] gets the
            // tree built in the Johnny region, users[0] the one built in the Tim region, and
            // users[2] the one built in the Me region.
            Johnny.responceTree = ConvoJohnny;
            Me.responceTree = ConvoTim;
            Tim.responceTree = ConvoMe;
        }
        #endregion




        static void Main()
        {
            #region win initalize

            // Opens a console window next to the graphics window.
            Win32.AllocConsole();


            // Asks for 1 ms timer resolution, so the Thread.Sleep(1) at the end of each loop pass
            // waits about a millisecond.
            Win32.TimeBeginPeriod(1);

            fbgfx.ScreenRes(SCREEN_WIDTH, SCREEN_HEIGHT, 32);
            fbgfx.SetWindowTitle("Music Game Jam");
            // The graphics screen must exist before initalize, because loadAssets creates images
            // and the controls are built for this screen.
            initalize();
            #endregion

            // 1/60 s per logic tick
            double secPerTick = 1.0 / 60;
            // nextTick is the time the next logic tick is due; each tick that runs moves it
            // forward by exactly secPerTick.
            double nextTick = timer();

            double lastFrame = 0;
            int frameCount = 0;

            int loops;


            // The loop ends on Escape or when the window's close button is clicked.
            while (!Multikey(Keys.Escape) && (fbgfx.InKey() != fbgfx.WINDOW_X_BUTTON))
            {
                #region resync the tick clock if it fell far behind
                // If the game is more than half a second off schedule, the missed ticks are
                // dropped instead of run in a burst.
                if (Math.Abs(Program.timer() - nextTick) > 0.5)
                {
                    nextTick = Program.timer();
                }
                #endregion

                #region run game logic thing
                FBGFX.fbgfx.MouseInfo mouseinfo;
                // Runs logic ticks while at least one full tick is owed, capped at five per frame.
                // Example: after a 0.2 s stall about 12 ticks are owed, so they are caught up over
                // three frames of at most five ticks each.
                for (loops = 0; Program.timer() - nextTick > secPerTick && loops < 5; loops++)
                {
                    fbgfx.GetMouse(out mouseinfo);
                    WindowControls.CheckControls(mouseinfo);

                    CheckKeyStates();

                    runGameTick();
                    nextTick += secPerTick;
                }
                #endregion

                #region fps stuff

                // lastFrame starts at 0, so the first check sees the whole timer value as elapsed
                // time and shows 0 fps. After that it is frames divided by seconds, e.g. 150
                // frames in 1.02 s gives 147.
                double elapsedTime = Program.timer() - lastFrame;
                if (elapsedTime >= 1.0)
                {
                    iFrameRate = (int)(frameCount / elapsedTime);
                    frameCount = 0;
                    lastFrame = Program.timer();
                }
                frameCount++;
                #endregion
                //render
                fbgfx.ScreenLock();
                // The background and overlay are drawn before the controls, with the screen locked
                // while drawing.
                renderFrame();
                WindowControls.DrawControls();
                fbgfx.ScreenUnlock();

                System.Threading.Thread.Sleep(1);
            }
        }

        /// <summary>
        /// send KeyPressedOnce a char for each key
        /// </summary>
        private static void CheckKeyStates()
        {
            //loop through each character and check if pressed
            for (int i = 8; i < 111; i++)
            {
                // Keys values equal Windows virtual-key codes, so this scans codes 8 to 110.
                Keys key = (Keys)i;
                if (KeyPressedOnce(key))
                    WindowControls.recieveKey(key);
            }
        }

        /// <summary>
        /// checks if a key has been pressed -checks if the window is selected as well
        /// </summary>
        /// <param name="vKey">key to check for</param>
        /// <returns>if the key has been pressed once</returns>
        private unsafe static bool KeyPressedOnce(Keys vKey)
        {
            // Keys pressed while another window has focus are ignored.
            if (Win32.GetForegroundWindow() != fbgfx.GetWindowHandle())
                return false;

            // The low bit of GetAsyncKeyState is set when the key was pressed since the previous
            // query, so one press reports true once rather than on every tick it is held.
            if ((Win32.GetAsyncKeyState(vKey) & 0b0000000000000001) != 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Checks if a key is held down, if not then false is returned
        /// </summary>
        /// <param name="KeyCode">Keyboard key in the Keys enum</param>
        /// <returns>if the key is held down</returns>
        public unsafe static bool Multikey(Keys KeyCode)
        {
            if (Win32.GetForegroundWindow() == fbgfx.GetWindowHandle())
            {
                // The high bit of GetAsyncKeyState is set while the key is held down.
                if ((Win32.GetAsyncKeyState(KeyCode) & 0b1000000000000000) != 0)
                {
                    return true;
                }
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// timer picks its clock source lazily on the first call and then keeps it.
        /// </summary>
        enum TIMER_TYPES { NONE, NORMAL, HIGHRES };
        static TIMER_TYPES TimerType = TIMER_TYPES.NONE;
        static double TimerPeriod;

        /// <summary>
        /// Gets the current time in seconds.
        /// </summary>
        /// <returns>Seconds</returns>
        public static double timer()
        {
            long iPerformanceTimeStamp;
            if (TimerType == TIMER_TYPES.NONE)
            {
                // QueryPerformanceFrequency gives counts per second; when it fails, GetTickCount's
                // milliseconds are used instead.
                if (Win32.QueryPerformanceFrequency(out iPerformanceTimeStamp))
                {
                    // Seconds per count, so a counter value times this gives seconds.
                    TimerPeriod = 1.0 / iPerformanceTimeStamp;
                    TimerType = TIMER_TYPES.HIGHRES;
                }
                else
                {
                    TimerType = TIMER_TYPES.NORMAL;
                }
            }
            if (TimerType == TIMER_TYPES.NORMAL)
            {
                // Milliseconds converted to seconds; only differences between calls are used by
                // Main.
                return Win32.GetTickCount() * 0.001;
            }
            else
            {
                Win32.QueryPerformanceCounter(out iPerformanceTimeStamp);
                return iPerformanceTimeStamp * TimerPeriod;
            }
        }
    }
}

/*
 * Starts a local backend server on a port, passes its URL to the app through an environment
 * variable, builds the scene with AppScene and then reads console commands one line at a time.
 * Execute runs each command against what is in front: the open dialog, else the shown screen.
 * Commands that change something are followed by 100 frames so the app can react, while read-only
 * commands return at once. An exception from a command is printed and the loop goes on.
 */
using System;
using System.Linq;
using Evtelio.Backend;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Evtelio.Start
{
    /// <summary>
    /// The start: runs the backend stand-in on loopback, builds the app's scene and lets a user
    /// drive it with one command a line (type "help").
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The usage text, printed at start and for any unknown command.
        /// </summary>
        private const string Help = "screens | show SCREEN | buttons | click NAME | item N | type FIELD TEXT | popup N | back | frames N | state | quit";

        public static void Main(string[] args)
        {
            // A port given as the first argument is used; int.Parse throws on a non-number before
            // anything starts, outside the loop's try.
            var port = args.Length > 0 ? int.Parse(args[0]) : BackendServer.FreePort();
            // The data folder belongs to the port, as the stored data names that backend: a start on
            // a new port is a fresh install, one on the same port finds the data of the last.
            Application.persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "evtelio-start-" + port);
            using (var backend = new BackendServer(port))
            {
                backend.Start();
                // The scene is built after this line, so any component that reads the variable
                // while being built sees the running server's URL.
                Environment.SetEnvironmentVariable("EVTELIO_BACKEND_URL", backend.BaseUrl);
                Console.WriteLine("backend stand-in on " + backend.BaseUrl + "; " + Help);

                var scene = new AppScene();
                // 200 frames run before the first command is read, so the scene's start-up code
                // gets time.
                Run(200);
                string line;
                // End of input (null) or a trimmed "quit" ends the loop, and leaving the using
                // block disposes the backend.
                while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                {
                    try
                    {
                        Execute(scene, line.Trim());
                    }
                    catch (Exception e)
                    {
                        // An unknown screen name, a missing button or a bad index lands here; the
                        // next line is then read.
                        Console.WriteLine("error: " + e.Message);
                    }
                }
            }
        }

        private static void Run(int frames)
        {
            Engine.Run(() => false, frames);
        }

        /// <summary>
        /// The list items of the page a screen's pager shows.
        /// </summary>
        private static lanroLia_VideoObjectClick[] Items(GameObject screen)
        {
            var pager = screen.GetComponent<VideoPager>();
            // No pager, or a pager without an active page, gives an empty array, so "item" then
            // fails on the index and "state" lists no items.
            return pager == null || pager.ActiveGroupLayout == null ? new lanroLia_VideoObjectClick[0] : pager.ActiveGroupLayout.GetComponentsInChildren<lanroLia_VideoObjectClick>();
        }

        /// <summary>
        /// The dialog that is open over the screen, if any.
        /// </summary>
        public static MonoBehaviour OpenDialog()
        {
            // Only the first open PopupDialog, QRCodeFullsize or CardboardQuestion among the
            // active behaviours is returned; null when none is open.
            return UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(b => (b is Evtelio.UI.PopupDialog && ((Evtelio.UI.PopupDialog)b).IsOpen)
                || (b is Evtelio.UI.QRCodeFullsize && ((Evtelio.UI.QRCodeFullsize)b).IsOpen) || (b is CardboardQuestion && ((CardboardQuestion)b).IsOpen));
        }

        public static void Execute(AppScene scene, string line)
        {
            // At most three parts, so the text of "type FIELD TEXT" keeps its spaces: "type name
            // Ann Lee" gives "type", "name", "Ann Lee".
            var words = line.Split(new[] { ' ' }, 3);
            var popup = OpenDialog();
            var screen = scene.Shown;
            // What the user sees in front: the open dialog, else the screen.
            var front = popup != null ? popup.gameObject : screen;
            switch (words[0])
            {
                case "screens":
                    Console.WriteLine("screen " + MenuSwitcher.Instance.CurrentScreen + (popup != null ? ", dialog " + popup.GetType().Name + " open" : string.Empty));
                    return;
                case "show":
                    // Enum.Parse throws on an unknown name, and Main prints the message.
                    MenuSwitcher.Instance.SwitchMenu((MenuSwitcher.Screen)Enum.Parse(typeof(MenuSwitcher.Screen), words[1]));
                    break;
                case "buttons":
                    foreach (var button in scene.Buttons(front))
                        Console.WriteLine(button.name + ": " + string.Join(" ", button.GetComponentsInChildren<Text>().Select(t => t.text)) + (button.interactable ? string.Empty : " (disabled)"));
                    return;
                case "click":
                    // Clicks search the screen, not the dialog; a dialog's buttons are clicked by
                    // index with "popup". First throws when no button has that name.
                    AppScene.Click(scene.Buttons(screen).First(b => b.name == words[1]));
                    break;
                case "item":
                    // N counts the shown page's items from zero; an empty pointer event triggers
                    // the item's click.
                    Items(screen)[int.Parse(words[1])].OnPointerClick(new PointerEventData());
                    break;
                case "type":
                    var field = screen.GetComponentsInChildren<InputField>().First(f => f.name == words[1]);
                    // Without TEXT the field is cleared; onEndEdit is raised by hand because
                    // setting text does not raise it.
                    field.text = words.Length > 2 ? words[2] : string.Empty;
                    field.onEndEdit.Invoke(field.text);
                    break;
                case "popup":
                    // With no dialog open, popup is null and this throws; N counts the dialog's
                    // active buttons from zero in hierarchy order.
                    AppScene.Click(scene.Buttons(popup.gameObject).ElementAt(int.Parse(words[1])));
                    break;
                case "back":
                    MenuSwitcher.Instance.OnBackOrEscape();
                    break;
                case "frames":
                    // Returns at once, so only the N frames run, not the 100 added after other
                    // commands.
                    Run(int.Parse(words[1]));
                    return;
                case "state":
                    foreach (var text in front.GetComponentsInChildren<Text>().Where(t => !string.IsNullOrEmpty(t.text)))
                        Console.WriteLine(text.name + ": " + text.text);
                    foreach (var item in Items(screen))
                        Console.WriteLine("item: " + Newtonsoft.Json.JsonConvert.SerializeObject(item.videoInfo));
                    var product = VideoSetup.Instance.CurrentProduct;
                    // The selected product, if any, and whether it is already downloaded.
                    if (product != null) Console.WriteLine("selected: " + product.Title + (DownloadTools.Instance.IsDownloaded(product) ? ", downloaded" : ", not downloaded"));
                    var player = VideoSetup.Instance.CurrentMediaPlayer;
                    Console.WriteLine("player: " + (player.IsPlaying ? "playing " : "stopped ") + player.Url + " at " + player.PlayedTime + " s");
                    Console.WriteLine("vouchers: " + VoucherSetup.Instance.AvailableVouchers.Count + ", language: " + LocalizationSupport.CurrentLanguage);
                    Console.WriteLine("PlayerPrefs: " + string.Join(", ", PlayerPrefs.All.Select(pair => pair.Key + "=" + pair.Value)));
                    return;
                default:
                    Console.WriteLine(Help);
                    return;
            }
            // Every command that changes the app ends here; 100 frames let it react before the
            // next command is read.
            Run(100);
        }
    }
}

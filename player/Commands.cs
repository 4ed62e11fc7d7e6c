/*
 * The typed commands that stand for what a person does to the running game: run frames, click a
 * button or touch a button (call a public method of a component on an active object), press back,
 * touch the screen, look at the screen, quit. Each command gets one answer; one that cannot be
 * carried out says why and the game goes on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Player
{
    /// <summary>
    /// Reads one text line at a time, splits it into words and dispatches on the first word,
    /// driving the game through Engine.Step, Engine.Invoke and Input and writing every answer to
    /// the writer it was given. The call command finds an active object by name, picks a public
    /// instance method with at most one parameter, converts the optional argument, runs it and then
    /// steps one frame. The show command reads the active scene, the UI components that mark
    /// screens, every Text, the settings and progress in DrakeLife, and, when a LevelController
    /// exists, level state read by reflection from private fields. Execute returns false only for
    /// quit.
    /// </summary>
    public class Commands
    {
        readonly TextWriter _out;

        public Commands(TextWriter output)
        {
            _out = output;
        }

        /// <summary>Carries out one command line; false once the player should end.</summary>
        public bool Execute(string line)
        {
            // A null separator array splits on any whitespace, and RemoveEmptyEntries drops the
            // gaps, so "  frames   50 " gives ["frames", "50"]; a blank line gives no words and is
            // skipped without any answer.
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return true;
            switch (words[0])
            {
                case "frames":
                    // A count of 0 is accepted and only prints "ran 0 frames"; a missing,
                    // non-numeric or negative count is refused.
                    if (words.Length < 2 || !int.TryParse(words[1], out int count) || count < 0)
                    {
                        _out.WriteLine("frames needs a count, e.g. frames 50");
                        break;
                    }
                    // The loop also stops early once the application has requested to quit.
                    for (int i = 0; i < count && !Application.IsQuitRequested; i++)
                        Engine.Step();
                    _out.WriteLine("ran " + count + " frames");
                    break;
                case "call":
                    Call(words);
                    break;
                case "back":
                    // The scene's handle is taken before the key press so that a scene change
                    // caused by back can be detected afterwards.
                    int scene = SceneManager.GetActiveScene().handle;
                    Input.PressKey(KeyCode.Escape);
                    Engine.Step();
                    // A screen that back loaded starts before the next command, as after a call.
                    if (SceneManager.GetActiveScene().handle != scene)
                        Engine.Step();
                    _out.WriteLine("pressed back");
                    break;
                case "touch":
                    // The touch only reaches the game in the frame that follows, which is why one
                    // step comes right after it.
                    Input.Touch();
                    Engine.Step();
                    _out.WriteLine("touched the screen");
                    break;
                case "show":
                    Show();
                    break;
                case "quit":
                    return false;
                default:
                    _out.WriteLine("unknown command '" + words[0] + "'; commands: frames N, call OBJECT METHOD [ARG], back, touch, show, quit");
                    break;
            }
            return true;
        }

        void Call(string[] words)
        {
            if (words.Length < 3)
            {
                _out.WriteLine("call needs an object and a method, e.g. call MainController GoToPlay");
                return;
            }
            // GameObject.Find looks only at active objects and takes the first one with that name.
            GameObject target = GameObject.Find(words[1]);
            if (target == null)
            {
                _out.WriteLine("no active object named " + words[1]);
                return;
            }
            // Gathers matching methods from every MonoBehaviour on the object. OrderBy is stable
            // and ranks first the methods whose parameter count fits the words: 1 when an argument
            // word was given, otherwise 0. Example: "call X Foo 3" prefers Foo(int) over Foo(),
            // and if only Foo() exists it is still chosen and the 3 is ignored. Ties keep the
            // order of the components and then the order from GetMethods.
            var found = target.GetComponents<MonoBehaviour>()
                .SelectMany(c => c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                    .Where(m => m.Name == words[2] && m.GetParameters().Length <= 1)
                    .Select(m => (component: c, method: m)))
                .OrderBy(p => p.method.GetParameters().Length == (words.Length > 3 ? 1 : 0) ? 0 : 1)
                .FirstOrDefault();
            // FirstOrDefault on a value tuple yields a tuple whose method is null when nothing
            // matched.
            if (found.method == null)
            {
                _out.WriteLine(words[1] + " has no public method " + words[2]);
                return;
            }
            ParameterInfo[] parameters = found.method.GetParameters();
            object[] args = new object[parameters.Length];
            if (parameters.Length == 1)
            {
                // This is reached when a one-parameter method was chosen because no parameterless
                // one exists but no argument word was given.
                if (words.Length < 4)
                {
                    _out.WriteLine(words[2] + " needs an argument of type " + parameters[0].ParameterType.Name);
                    return;
                }
                try
                {
                    Type type = parameters[0].ParameterType;
                    // Enum names are parsed ignoring case, and other types use the invariant
                    // culture, so "0.5" means one half in any locale. A parse, format, cast or
                    // overflow failure lands in the catch below.
                    args[0] = type.IsEnum ? Enum.Parse(type, words[3], true) : Convert.ChangeType(words[3], type, CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                    _out.WriteLine("'" + words[3] + "' is not a " + parameters[0].ParameterType.Name);
                    return;
                }
            }
            object result = null;
            try
            {
                // An exception thrown by the invoked method comes out of MethodInfo.Invoke wrapped
                // in TargetInvocationException, and only the inner message is printed.
                Engine.Invoke(() => result = found.method.Invoke(found.component, args));
            }
            catch (TargetInvocationException e)
            {
                _out.WriteLine(words[1] + "." + words[2] + " failed: " + e.InnerException.Message);
                return;
            }
            // One frame after the call lets whatever the call started, such as a newly loaded
            // screen, begin before the next command.
            Engine.Step();
            // A void method gives a null result, so no arrow is printed for it.
            _out.WriteLine("called " + found.component.GetType().Name + "." + words[2] + (result != null ? " -> " + result : ""));
        }

        void Show()
        {
            _out.WriteLine("scene " + SceneManager.GetActiveScene().buildIndex);
            // Keeps components that are NavPanelBase, LoadingImgUI or SubstrateUI, or whose type
            // name starts with "Panel". Distinct lists an object only once even when it carries
            // several such components.
            var shown = Object.FindObjectsOfType(typeof(MonoBehaviour)).Cast<MonoBehaviour>()
                .Where(c => c is NavPanelBase || c is LoadingImgUI || c is SubstrateUI || c.GetType().Name.StartsWith("Panel"))
                .Select(c => c.gameObject.name).Distinct();
            _out.WriteLine("showing: " + string.Join(", ", shown));
            foreach (Text text in Object.FindObjectsOfType(typeof(Text)).Cast<Text>())
                _out.WriteLine("text " + text.gameObject.name + ": " + text.text);
            _out.WriteLine("settings: language " + DrakeLife.Language + ", sound " + (DrakeLife.SoundEnabled ? "on" : "off") + " (volume "
                + AudioListener.volume.ToString(CultureInfo.InvariantCulture) + "), music " + (DrakeLife.MusicEnabled ? "on" : "off"));
            UserStateData user = DrakeLife.UserState;
            if (user != null)
                _out.WriteLine("progress: lives " + user.Lives + ", scores " + user.Scores + ", level " + user.CurrentLevelIndex + ", in level " + user.InLevel);
            // Only the first LevelController found is shown, and the level section is left out
            // when the scene has none.
            LevelController level = Object.FindObjectsOfType(typeof(LevelController)).Cast<LevelController>().FirstOrDefault();
            if (level != null)
                ShowLevel(level);
        }

        /// <summary>The hero, the sign over him, the enemies, the floating scores and the pieces near him, partly from private state that no public member gives.</summary>
        void ShowLevel(LevelController level)
        {
            Hero hero = level.HeroLogic;
            Vector3 p = hero.transform.position;
            // The casts assume the private field types: an int for the ammo count and a List<int>
            // for the keys.
            int ammo = (int)Private(hero, "_ammoCount");
            var keys = (List<int>)Private(level, "_heroKeys");
            _out.WriteLine(string.Format(CultureInfo.InvariantCulture, "hero: x {0:F2}, y {1:F2}, z {2:F2}, ammo {3}, hat {4}, keys {5}, secrets {6}/{7}",
                p.x, p.y, p.z, ammo, hero.HasHeroHat() ? "yes" : "no", keys.Count == 0 ? "none" : string.Join(" ", keys),
                Private(level, "_secretsCollected"), Private(level, "_secretCountOnLevel")));
            // Each sign counts only when activeInHierarchy is true, meaning it and all of its
            // parents are active.
            var signs = new[] { (hero.SpriteDoorNeedKey, "need key"), (hero.SpriteAmmoEmpty, "empty gun"), (hero.SpriteAmmoReload, "reloading") };
            foreach (var (sign, meaning) in signs)
                if (sign.gameObject.activeInHierarchy)
                    _out.WriteLine("sign over the hero: " + meaning);
            // Destroyed or dead enemies are left out. The cast to Component assumes every IEnemy
            // in the list is a component, since its transform is read for the position.
            var enemies = ((List<IEnemy>)Private(level, "_enemies"))
                .Where(e => !e.IsDestoyed() && e.IsAlive()).Select(e => e.GetEnemyType() + " " + At(((Component)e).transform)).ToList();
            _out.WriteLine("enemies alive " + enemies.Count + (enemies.Count > 0 ? ": " + string.Join(", ", enemies) : ""));
            foreach (ItemScoreLogic score in level.ScorePlacer.GetComponentsInChildren<ItemScoreLogic>())
                _out.WriteLine("floating score: " + score.Sprite.sprite.name + " " + At(score.transform));
            // Counts CreatureMeat within 10 units of the hero in 3D distance. Unity adds "(Clone)"
            // to the names of instantiated objects, and the suffix is removed here.
            var pieces = Object.FindObjectsOfType(typeof(CreatureMeat)).Cast<CreatureMeat>()
                .Where(m => Vector3.Distance(m.transform.position, p) <= 10f).Select(m => m.gameObject.name.Replace("(Clone)", "") + " " + At(m.transform)).ToList();
            if (pieces.Count > 0)
                _out.WriteLine("pieces near the hero: " + string.Join(", ", pieces));
        }

        /// <summary>
        /// Prints world x and y to two decimals, leaving out z, for example "(425.00, 0.00)".
        /// </summary>
        static string At(Transform t)
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", t.position.x, t.position.y);
        }

        /// <summary>
        /// GetField with NonPublic | Instance searches the runtime type and does not find private
        /// fields declared on a base class. A missing field gives a null FieldInfo, so the call
        /// throws NullReferenceException.
        /// </summary>
        static object Private(object owner, string field)
        {
            return owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }
    }
}

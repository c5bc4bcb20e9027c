// The start: the host's part and no more. Builds in code the few objects the opening needs (as the scene
// would hold them), runs frames of 1/50 s, taps when the start sprite shows, enters as a guest, holds a
// touch right and then left of the board, and prints what the game's own scripts show. Quitting saves.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Creates the object with the listed components; with a parent given it keeps its local values, so
// a localPosition set afterwards is relative to that parent.
GameObject Make(string name, Transform parent, params Type[] parts)
{
    var g = new GameObject(name, parts);
    if (parent != null) g.transform.SetParent(parent, false);
    return g;
}
// Adds one component of type T to a new plain object; this object has no RectTransform.
T Add<T>(string name, Transform parent = null) where T : Component => Make(name, parent).AddComponent<T>();
// Adds a RectTransform first, as UI components expect, then adds the component of type T.
T Ui<T>(string name, Transform parent = null) where T : Component => Make(name, parent, typeof(RectTransform)).AddComponent<T>();
// Makes n loose UI texts named "text 0" to "text n-1", which fill settingHandler's text arrays
// below.
Text[] Texts(int n) => Enumerable.Range(0, n).Select(i => Ui<Text>("text " + i)).ToArray();

// Camera looking at the board (x right, y up).
var cam = Make("Main Camera", null, typeof(Camera));
// Unity's Camera.main looks a camera up by this tag, so any script that uses it finds this one.
cam.tag = "MainCamera";
cam.transform.position = new Vector3(0, 0, -50);
cam.GetComponent<Camera>().orthographicSize = 30;

// Sound settings object: music on itself, effects on its four children.
var sounds = Make("sounds", null).AddComponent<adjustments>();
// The music source sits on the sounds object itself. The slot machine and the opening add their
// effect sources to children 2 and 0.
var bgm = sounds.gameObject.AddComponent<AudioSource>();
var fx = Enumerable.Range(0, 4).Select(i => Make("effects " + i, sounds.transform)).ToArray();

// Centre wheel: the aiming pivot, with MainControl disabled until the opening ends.
var wheel = Make("centre wheel", null);
wheel.transform.localRotation = Quaternion.Euler(-90, 0, -180);
var mc = wheel.AddComponent<MainControl>();
mc.enabled = false;
var board = Make("pachinko mode", null);
var ball = Make("ball", null);
EngineHost.MarkPrefab(ball);
ball.AddComponent<MeshRenderer>();
ball.AddComponent<Rigidbody>();
mc.ball = ball;
mc.ballMaterial = new[] { new Material(), new Material(), new Material() };
mc.pachinkoMode = board;
var boost1 = Add<boostball>("booster1", board.transform);
var boost2 = Add<boostball>("booster2", board.transform);
mc.booster1 = boost1.gameObject;
mc.booster2 = boost2.gameObject;
mc.spawnpoint = Make("spawnpoint", board.transform).transform;
// The two spawn points mirror each other, 20 units to either side of the board's centre and 12
// below it.
mc.spawnpoint.localPosition = new Vector3(20, -12, 0);
mc.spawnpoint2 = Make("spawnpoint2", board.transform).transform;
mc.spawnpoint2.localPosition = new Vector3(-20, -12, 0);
mc.bgm = bgm;
mc.gameInfo = Ui<Text>("gameInfo");
mc.powerbar = Ui<Slider>("powerbar");
var counter = Ui<Text>("ballCounter");
var bc = counter.gameObject.AddComponent<ballCounter>();
// slotC is a TextMesh on the board, not on the counter's own UI object.
bc.slotC = Make("slot counter", board.transform).AddComponent<TextMesh>();

// Slot machine, hidden above the board until the opening shows it.
var slot = Make("slot machine", null);
slot.transform.localPosition = new Vector3(0, 31.5f, 0);
// An inactive object runs no Update, so the slot machine does nothing until something activates
// it.
slot.SetActive(false);
foreach (var n in new[] { "boost", "chance counter", "announcement" }) Make(n, slot.transform);
var sm = slot.AddComponent<slotMechanism>();
sm.maincontrol = mc;
sm.slotSound = fx[2].AddComponent<AudioSource>();
mc.slot = slot.transform;

// Opening object: doors 0 and 1, start sprite 2, title 3, black overlay 4.
var opening = Make("opening", null);
var door1 = Make("door1", opening.transform).transform;
var door2 = Make("door2", opening.transform).transform;
door1.localPosition = new Vector3(-30, 0, -5);
door2.localPosition = new Vector3(30, 0, -5);
// Makes a sprite child of the opening tinted c. The start sprite begins at alpha 0, so the host's
// tap check waits until something raises it.
SpriteRenderer Sprite(string n, Color c) { var s = Make(n, opening.transform).AddComponent<SpriteRenderer>(); s.color = c; return s; }
var start = Sprite("start", new Color(1, 1, 1, 0));
var title = Sprite("title", Color.white);
var black = Sprite("black", new Color(0, 0, 0, 1));
var ol = opening.AddComponent<opening_loading>();
ol.centerWheel = wheel.transform;
ol.slot = slot.transform;
// All three opening sounds share effects child 0, so the wheel, door and start lines can each show
// "playing" only while their own source plays.
ol.wheelmoving = fx[0].AddComponent<AudioSource>();
ol.doorOpen = fx[0].AddComponent<AudioSource>();
ol.playstart = fx[0].AddComponent<AudioSource>();

// Settings panel (closed) and the first-launch panel (shown by playFab for a new player).
var settings = Make("settings", null, typeof(RectTransform));
settings.SetActive(false);
var sh = settings.AddComponent<settingHandler>();
sh.sounds = sounds;
// The lengths 4, 5, 13 and 17 give settingHandler that many text slots in each array.
sh.accountText = Texts(4); sh.buttonText = Texts(5); sh.signinText = Texts(13); sh.TutText = Texts(17);
var panel = Make("first-launch panel", null, typeof(RectTransform));
// The panel is scaled to zero as well as inactive. playFab.Start activates it only when no save
// file exists.
panel.transform.localScale = Vector3.zero;
panel.SetActive(false);
var fe = panel.AddComponent<firstEntryHandler>();
fe.newUser = Make("new user", panel.transform).transform;
fe.olduser = Make("old user", panel.transform).transform;
fe.nameEntry = Make("name entry", panel.transform).transform;
fe.recoverPasswordEntry = Make("password entry", panel.transform).transform;
fe.signUp = Make("sign up", panel.transform).transform;
Ui<Text>("label", fe.signUp);
var pf = Make("playFab", null).AddComponent<playFab>();
pf.settings = sh;
pf.firstEntry = fe;
fe.playfabManager = pf;

// playFab writes playerData.json into this same folder, so the listings before and after the run
// show whether a save existed and whether it was rewritten.
var dir = Application.persistentDataPath;
void Files(string when)
{
    var files = Directory.GetFiles(dir);
    Console.WriteLine($"save folder {dir} {when}: " + (files.Length == 0 ? "empty" : string.Join(", ",
        files.Select(f => $"{Path.GetFileName(f)} ({new FileInfo(f).Length} bytes, {File.GetLastWriteTime(f):HH:mm:ss})"))));
}

// Prints a line whenever something the game shows changes.
var last = new Dictionary<string, string>();
// Prints a value only when it differs from the last one printed under that label. The first value
// of each label always prints, so the log holds changes only.
void Show(string what, string value)
{
    if (last.TryGetValue(what, out var v) && v == value) return;
    last[what] = value;
    Console.WriteLine($"{Time.time,6:0.00}s  {what}: {value}");
}
string On(AudioSource a) => a.isPlaying ? "playing" : "silent";
void Frame()
{
    EngineHost.Step(0.02f);
    Show("player", $"{playFab.UserName}, save loaded {playFab.loaded}");
    // Unity's bool test on a destroyed object gives false, so "!panel" reads as closed once the
    // panel is destroyed.
    Show("first-launch panel", !panel ? "closed" : panel.activeSelf ? "shown" : "not shown");
    Show("sound wheel", On(ol.wheelmoving)); Show("sound start", On(ol.playstart)); Show("sound doors", On(ol.doorOpen));
    Show("start sprite", !start ? "gone" : start.color.a > 0 ? "showing" : "hidden");
    Show("title", !title ? "gone" : title.color.a > 0 ? "shown" : "faded");
    Show("black overlay", !black ? "gone" : black.color.a > 0 ? "shown" : "faded");
    // door1 starts at x -30, so any position further left counts as opening.
    Show("doors", !opening ? "gone with the opening" : door1.localPosition.x < -30 ? "opening" : "closed");
    Show("opening object", opening ? "present" : "destroyed");
    Show("MainControl", mc.enabled ? $"running (wheel at y {wheel.transform.position.y:0.0})" : "disabled");
    Show("slot machine", slot.activeSelf ? "shown" : "hidden");
    Show("info ticker", mc.gameInfo.text);
    Show("ball counter", counter.text);
    Show("balls in play", mc.balls == null ? "-" : mc.balls.Count(b => b.activeSelf).ToString());
    Show("messages queued", string.Join(" | ", messageHander.messages));
    // The aim line prints only while MainControl runs and a touch is held.
    if (mc.enabled && Input.touchCount > 0)
        Show("aim", $"power bar {mc.powerbar.value:0.000}, booster forces {boost1.force:0.0} / {boost2.force:0.0}");
}
// At 50 frames a second, Run(16) is 800 frames and Run(1) is 50.
void Run(float seconds) { for (int i = 0; i < seconds * 50; i++) Frame(); }
// The touch is set before the frame, so scripts see it during that frame's Update.
void Touch(TouchPhase phase, float x, float y) { EngineHost.SetTouch(phase, new Vector2(x, y)); Frame(); }

Files("at start");
var tapped = false;
// Runs at most 1500 frames (30 s), and stops as soon as the opening object is destroyed.
for (int i = 0; i < 1500 && opening; i++)
{
    // tapped limits this to one tap, even if the start sprite stays visible.
    if (start && start.color.a > 0 && !tapped)
    {
        tapped = true;
        Console.WriteLine("host: tap the screen");
        Touch(TouchPhase.Began, 540, 960);
        // Clearing the touch right after one frame makes the tap a single Began frame with no
        // hold.
        EngineHost.ClearTouch();
    }
    else Frame();
}
// The panel is active only on a first launch, when playFab found no save file.
if (panel && panel.activeSelf)
{
    Console.WriteLine("host: press the guest button");
    fe.setEntryMode(2);
}
Run(16);
Console.WriteLine($"host: slot machine at y {slot.transform.localPosition.y:0.0}; hold a touch right of the board");
Touch(TouchPhase.Began, 1000, 1500);
// y falls from 1500 to 1000 to 500, with a second of frames after each move, so changes to the
// power bar and the boosters show in the log.
foreach (var y in new[] { 1500, 1000, 500 }) { Touch(TouchPhase.Moved, 1000, y); Run(1); }
Console.WriteLine("host: move the touch left of the board");
foreach (var y in new[] { 500, 1000, 1500 }) { Touch(TouchPhase.Moved, 80, y); Run(1); }
// A new player's ballcount is all zeros (playFab.NewPlayer), so on a first launch the entry at
// ballmode is 0.
if (ballCounter.ballcount[MainControl.ballmode] == 0) Console.WriteLine("host: the player has no balls, so no shot fires");
EngineHost.ClearTouch();
Run(2);
Console.WriteLine($"host: released; power bar {mc.powerbar.value:0.000}; quit");
// playFab saves in OnApplicationQuit only while playFab.loaded is true. So the listing after quit
// shows a fresh playerData.json only if a save was loaded at start or a sign-in finished.
EngineHost.Quit();
Files("after quit");

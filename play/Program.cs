/*
 * Runs the game scene as a console loop: it builds and loads the Scene, runs one frame, prints the
 * help line and a first state line, then hands each typed line to Scene.Do. Do returns null when a
 * command was carried out and an error string otherwise, so Main prints either that error or a
 * fresh Scene.State summary. The loop ends on "quit", on end of input, or once
 * UnityPlayer.quitRequested is set, and PlayerPrefs are saved on each of these exits.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: does the Unity player's part. Loads the scene, then runs frames on typed commands,
/// one a line, and prints a line of state after each.
/// </summary>
public static class Program
{
    public const string Help = "commands: tap NAME | hold SECONDS | wait SECONDS | back | quit";

    public static int Main()
    {
        var scene = Scene.Load();
        UnityPlayer.Step();
        Console.WriteLine(Help);
        Console.WriteLine(scene.State());
        string line;
        // quitRequested is tested before ReadLine, so a quit raised during the previous command's
        // frames ends the loop without waiting for another line; null from ReadLine means input
        // has ended.
        while (!UnityPlayer.quitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "quit") break;
            string error = scene.Do(line);
            Console.WriteLine(error ?? scene.State());
        }
        PlayerPrefs.Save();
        Console.WriteLine("[quit]");
        return 0;
    }
}

public partial class Scene
{
    /// <summary>Runs one typed command; a mistyped one changes nothing and says why.</summary>
    public string Do(string line)
    {
        // At most two parts, so everything after the first word stays one argument: "tap Left Bar"
        // gives command "tap" and arg "Left Bar". A blank line gives no parts and falls through to
        // the unknown-command reply.
        string[] parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        string command = parts.Length > 0 ? parts[0] : "";
        string arg = parts.Length > 1 ? parts[1].Trim() : "";
        switch (command)
        {
            case "tap":
                return Tap(arg);
            case "hold":
            case "wait":
                // Invariant culture makes "0.5" parse the same under any system locale; text that
                // is not a number and negative values are refused before any input state changes.
                if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) || seconds < 0)
                    return "? " + command + " takes a number of seconds";
                Input.touchHeld = command == "hold";
                UnityPlayer.Run(seconds);
                Input.touchHeld = false;
                return null;
            case "back":
                Input.PressKey(KeyCode.Escape);
                UnityPlayer.Step();
                return null;
            default:
                return "? unknown command '" + line.Trim() + "'; " + Program.Help;
        }
    }

    /// <summary>A finger on the button or toggle named NAME; it takes it only when it can be pressed.</summary>
    string Tap(string name)
    {
        // Every object with exactly this name that carries a Button or a Toggle; the cast to
        // Selectable lets both types share one ?? expression, and Button wins when an object has
        // both.
        var controls = UnityPlayer.Objects.Where(o => o.name == name)
            .Select(o => (Selectable)o.GetComponent<Button>() ?? o.GetComponent<Toggle>()).Where(s => s != null).ToList();
        if (controls.Count == 0) return "? no button named '" + name + "'";
        // An active control is preferred; when every match is inactive the first one is pressed
        // anyway, so the reply is its refusal rather than "no button".
        var control = controls.FirstOrDefault(c => c.gameObject.activeInHierarchy) ?? controls[0];
        bool taken = control is Button button ? button.OnPointerClick() : ((Toggle)control).OnPointerClick();
        UnityPlayer.Step();
        return taken ? null : "? '" + name + "' can't be pressed now; " + State();
    }

    /// <summary>Loading, the panels shown, the score, best and coin texts, the toggles, and the craft's z and speed.</summary>
    public string State()
    {
        var panels = new[]
        {
            ("main", ui.main_Gui.thisPanel), ("game", ui.game_Gui.thisPanel),
            ("pause", ui.pause_Gui.thisPanel), ("shop", ui.shop_Gui.thisPanel), ("gameover", ui.gameOver_Gui.thisPanel),
            ("rate", ui.rate_Gui.thisPanel), ("tutorial", ui.tutorial_Gui.tutorialCanvas), ("continue", ui.main_Gui.continue_Btn.gameObject)
        };
        // A panel counts as shown when it is active in the hierarchy and, if it has a CanvasGroup,
        // its alpha is above 0; with no CanvasGroup the alpha counts as 1, so an active panel
        // faded to alpha 0 is left out.
        var shown = panels.Where(p => p.Item2.activeInHierarchy && (p.Item2.GetComponent<CanvasGroup>()?.alpha ?? 1f) > 0f).Select(p => p.Item1);
        string open = string.Join(",", ui.loading_Gui.isLoading ? shown.Prepend("loading") : shown);
        string craft;
        var player = UnityPlayer.Objects.Select(o => o.GetComponent<PlayerMovement>()).FirstOrDefault(p => p != null && p.isActiveAndEnabled);
        if (tutorialCraft.isActiveAndEnabled)
            craft = "tutorial z " + F(tutorialCraft.transform.position.z) + " speed " + F(tutorialCraft.usableSpeed);
        else if (player != null)
            craft = player.name + " z " + F(player.transform.position.z) + " speed " + F(player.usableSpeed);
        else
            craft = "no craft";
        return "[" + open + "] score " + ui.game_Gui.score_Txt.text + " | best " + ui.gameOver_Gui.bestScore_Txt.text
            + " | coins " + ui.main_Gui.consumables_Txt.text + " | sound " + OnOff(ui.main_Gui.sound_Toggle.isOn)
            + " music " + OnOff(ui.main_Gui.music_Toggle.isOn) + " | " + craft;
    }

    static string OnOff(bool on) { return on ? "on" : "off"; }

    /// <summary>
    /// One decimal in invariant culture, so 12.36 prints as "12.4" with a dot under any locale.
    /// </summary>
    static string F(float value) { return value.ToString("0.0", CultureInfo.InvariantCulture); }
}

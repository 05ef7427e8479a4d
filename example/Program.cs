// The host: does the part that Unity plays. It loads the game scene for 1 or 2 players and
// runs frames with the input typed on standard input, one line at a time:
//   FRAMES NAME[=VALUE] ...   hold those buttons and axes (at VALUE, else 1) for FRAMES frames
//   skybox I                  pick skybox I in the dropdown
//   rotate                    toggle the skybox rotation
// Debug.Log lines and sounds print as they happen, and a status line after each input line.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

static class Program
{
    static int Main(string[] args)
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        if (args.Length == 0 || (args[0] != "1" && args[0] != "2"))
        {
            Console.Error.WriteLine("usage: dotnet run --project example -- N [inputtest]   (N = 1 or 2 players)");
            return 1;
        }
        AudioSource.played += (clip, at) => Console.WriteLine($"sound: {clip.name} at {at}");
        GameScene.Start(int.Parse(args[0]), args.Contains("inputtest"));
        Console.WriteLine(Status());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            var scene = GameScene.Current;
            if (words.Length == 2 && words[0] == "skybox" && int.TryParse(words[1], out int index)
                && index >= 0 && index < scene.skyboxChanger.Skyboxes.Length)
            {
                scene.skyboxDropdown.value = index;
                scene.skyboxChanger.ChangeSkybox();
            }
            else if (words.Length == 1 && words[0] == "rotate")
                scene.skyboxRotator.ToggleSkyboxRotation();
            else if (int.TryParse(words[0], out int frames) && frames > 0 && Hold(words))
            {
                for (int i = 0; i < frames; i++)
                    Engine.RunFrame();
            }
            else
            {
                Console.WriteLine($"can't read \"{line}\", skipped");
                continue;
            }
            Console.WriteLine(Status());
        }
        return 0;
    }

    /// <summary>Holds the named buttons and axes, releasing the rest; false if a value can't be read.</summary>
    static bool Hold(string[] words)
    {
        Input.ReleaseAll();
        foreach (var word in words.Skip(1))
        {
            var parts = word.Split('=');
            float value = 1;
            if (parts.Length > 2 || parts[0] == "" || (parts.Length == 2 && !float.TryParse(parts[1], out value)))
            {
                Input.ReleaseAll();
                return false;
            }
            Input.Hold(parts[0], value);
        }
        return true;
    }

    static string Status()
    {
        var scene = GameScene.Current;
        var text = $"t={Time.time:F2}";
        for (int i = 0; i < 2; i++)
        {
            var ship = scene.ships[i];
            if (!ship)
            {
                text += $" | P{i + 1} gone";
                continue;
            }
            var disease = ship.GetComponent<PlayerDisease>();
            bool canShoot = ship.GetComponent<PlayerShooting>().enabled && disease.canShoot;
            text += $" | P{i + 1} at {ship.transform.position} health {scene.healthBars[i].fillAmount:F2}"
                + $" weapon {scene.weaponDisplays[i].anchoredPosition.y:F0}"
                + $" ill {(disease.enabled && disease.hasDisease ? "yes" : "no")} shoots {(canShoot ? "yes" : "no")}";
        }
        var enemies = Engine.SceneObjects().Where(go => go.tag == "Enemy").Select(go => go.name.Replace("(Clone)", ""));
        text += $" | enemies: {string.Join(", ", enemies)}";
        text += $" | end screen {(scene.endScreen.activeSelf ? "shows" : "hidden")}";
        text += $" | skybox {RenderSettings.skybox.name} at {RenderSettings.skybox.GetFloat("_Rotation"):F2}";
        text += $" | background at {scene.background.transform.position}"
            + $" offsets {scene.cloudsX.GetComponent<Renderer>().material.GetTextureOffset("_MainTex")}"
            + $" {scene.cloudsY.GetComponent<Renderer>().material.GetTextureOffset("_MainTex")}";
        return text;
    }
}

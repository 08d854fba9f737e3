// The start: plays the host's part. Loads "JoinGame", then reads lines "KEYS FRAMES" (keys joined
// by '+', or '-' for none), holds those keys for that many frames and prints one line of state.
using System;
using System.Linq;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.SceneManagement;

Scenes.Register();
SceneManager.LoadScene("JoinGame");
var all = Enum.GetValues<KeyCode>();
string line;
while ((line = Console.ReadLine()) != null)
{
    var parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (parts.Length != 2) continue;
    var keys = parts[0] == "-" ? new KeyCode[0] : parts[0].Split('+').Select(Enum.Parse<KeyCode>).ToArray();
    foreach (var key in all) Input.SetKey(key, keys.Contains(key));
    Engine.Frames(int.Parse(parts[1]));
    var player = GameCenter.instance?.GetPlayer;
    Console.WriteLine($"scene={SceneManager.GetActiveScene().name} player={(player ? player.transform.position.ToString() : "none")} " +
        $"health={(player ? player.myhealth.CurrentHealth : 0)} bullets={UnityEngine.Object.FindObjectsOfType<bullet>().Length} " +
        $"monsters={UnityEngine.Object.FindObjectsOfType<Traps_怪物>().Length} deaths={GameCenter.DieCount} sounds=[{string.Join(",", MasterAudio.Played)}]");
    MasterAudio.Played.Clear();
}

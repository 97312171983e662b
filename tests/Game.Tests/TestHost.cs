// Shared setup and steps of the tests played through the host.
using System;
using UnityEngine;
using Xunit;

public static class TestHost {
  /// <summary>A save file of its own (named from savePrefix), the engine reset and the save emptied.</summary>
  public static void Fresh(string savePrefix) {
    Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", System.IO.Path.Combine(System.IO.Path.GetTempPath(), savePrefix + Guid.NewGuid().ToString("N") + ".json"));
    Engine.Reset();
    PlayerPrefs.DeleteAll();
  }

  /// <summary>Runs a host command; an error fails the test.</summary>
  public static string Run(string command) {
    string output = Host.Execute(command);
    Assert.False(output.StartsWith("error"), command + ": " + output);
    return output;
  }

  /// <summary>A later start: everything is destroyed and the save file is read again.</summary>
  public static void Restart() {
    Engine.Reset();
    Host.Start();
  }
}

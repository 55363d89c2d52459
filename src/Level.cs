/*
 * Builds the level when enabled. If the game has not started, the object switches itself off
 * instead. It parses the text asset as CSV rows of tile codes after a data= line. Each code places
 * a spawned object, the player, the boss or the door on a 16-unit grid under this level. Runs of
 * platform cells are linked into groups, and the player's level bounds are set from the grid size.
 */
using UnityEngine;

public class Level : BaseClass {
  public TextAsset level;

  public BossMan boss;

  public Color colorBg1 = new Color(0, 0, 0, 1);
  public Color colorBg2 = new Color(0, 0, 0, 1);
  public Color colorFg = Color.white;
  public Color colorFlash = Color.green;

  void OnEnable() {
    if (Game.instance == null || !Game.instance.started) {
      gc.SetActive(false);
      return;
    }

    // Carriage returns are removed so files with Windows line endings split cleanly on newlines.
    string[] lines = level.text.Replace("\r", string.Empty).Split('\n');
    int dataStart = 0;

    for (int i = 0; i < lines.Length; i++) {
      string[] words = lines[i].Split('=');
      // Tile rows begin on the line after "data=…"; when no such line exists, dataStart stays 0
      // and the whole file is parsed as tiles.
      if (words.Length == 2 && words[0] == "data") {
        dataStart = i+1;
        break;
      }
    }

    int height = lines.Length-dataStart;

    // Row i sits at y (lines.Length-i)*16, so the first data row is at height*16 and levelTop lies
    // 8 above it. For example, 20 rows give 328.
    Game.instance.player.levelTop = height*16+8;
    // Uses the first data row's cell count: "1,0,1" gives 3 cells, so the last column is at x 32.
    Game.instance.player.levelRight = (lines[dataStart].Split(',').Length-1)*16;

    for (int i = dataStart; i < lines.Length; i++) {
      string[] numbers = lines[i].Split(',');

      // Reset for every row, so platform groups never span rows.
      Platform lastPlatform = null;

      for (int j = 0; j < numbers.Length; j++) {
        // Empty cells, such as one after a trailing comma, place nothing and do not break a
        // platform run.
        if (numbers[j].Length > 0) {
          int number = int.Parse(numbers[j]);

          if (number == 1) {
            Spawnable s = Game.instance.blockSpawner.Spawn<Spawnable>();
            s.tc.position = new Vector3(j*16, (lines.Length-i)*16, 0);
            s.tc.parent = tc;
          }
          if (number == 2) {
            Platform p = Game.instance.platformSpawner.Spawn<Platform>();
            // Cleared so children holds only the followers from this parse.
            p.children.Clear();
            p.tc.position = new Vector3(j*16, (lines.Length-i)*16, 0);
            p.tc.parent = tc;

            // The first 2 in a run becomes the brain and later 2s join its children. In
            // "2,2,2,0,2", cells 0–2 form one group and cell 4 starts another.
            if (lastPlatform == null) {
              p.brain = true;
              lastPlatform = p;
            }
            else {
              p.brain = false;
              lastPlatform.children.Add(p);
            }
          }
          else {
            // Any other non-empty code ends the current platform run.
            lastPlatform = null;
          }
          if (number == 3) {
            Game.instance.player.tc.position = new Vector3(j*16, (lines.Length-i)*16, 0);
            Game.instance.player.tc.parent = tc;
          }
          if (number == 4) {
            Spawnable s = Game.instance.stopSpawner.Spawn<Spawnable>();
            s.tc.position = new Vector3(j*16, (lines.Length-i)*16, 0);
            s.tc.parent = tc;
          }
          if (number == 5) {
            Spawnable s = Game.instance.ballSpawner.Spawn<Spawnable>();
            s.tc.position = new Vector3(j*16, (lines.Length-i)*16, 0);
            s.tc.parent = tc;
          }
          if (number == 6) {
            Spawnable s = Game.instance.spikeSpawner.Spawn<Spawnable>();
            // Spikes, monsters, ghosts and goop use vertical offsets of -5, -10, -10 and +10 from
            // the cell.
            s.tc.position = new Vector3(j*16, (lines.Length-i)*16-5, 0);
            s.tc.parent = tc;
          }
          if (number == 7) {
            Spawnable s = Game.instance.monsterSpawner.Spawn<Spawnable>();
            s.tc.position = new Vector3(j*16, (lines.Length-i)*16-10, 0);
            s.tc.parent = tc;
          }
          if (number == 8) {
            Spawnable s = Game.instance.ghostSpawner.Spawn<Spawnable>();
            s.tc.position = new Vector3(j*16, (lines.Length-i)*16-10, 0);
            s.tc.parent = tc;
          }
          if (number == 9) {
            Spawnable s = Game.instance.goopSpawner.Spawn<Spawnable>();
            s.tc.position = new Vector3(j*16, (lines.Length-i)*16+10, 0);
            s.tc.parent = tc;
          }
          if (number == 10) {
            Spawnable s = Game.instance.flameSpawner.Spawn<Spawnable>();
            s.tc.position = new Vector3(j*16, (lines.Length-i)*16, 0);
            s.tc.parent = tc;
          }
          // Code 11 moves the boss here, enables it and reparents its target under this level.
          // Codes not tested here place nothing.
          if (number == 11) {
            boss.tc.position = new Vector3(j*16, (lines.Length-i)*16, 0);
            boss.tc.parent = tc;
            boss.gc.SetActive(true);
            boss.target.tc.parent = tc;
          }
          if (number == 16) {
            // The door sits 8 units below its cell.
            Game.instance.door.tc.position = new Vector3(j*16, (lines.Length-i)*16-8, 0);
            Game.instance.door.gc.SetActive(true);
            Game.instance.door.tc.parent = tc;
          }
        }
      }
    }
  }
}

/*
 * Drives the scene from standard input: after building it and running one frame, it prints the
 * first description, then reads one command per line until input ends. A recognized command acts
 * on the scene, echoes the trimmed line and prints the new description; anything else prints the
 * usage line and skips the echo.
 */
using System;
using System.Globalization;

// Starts the game: builds the scene, runs the first frame, then plays from the commands typed on standard input.
public class Program {
    public static void Main() {
        GameScene scene = new GameScene();
        scene.wait(GameScene.frameTime);
        Console.Write(scene.describe());

        string line;
        while ((line = Console.ReadLine()) != null) {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            float seconds;
            if (words.Length == 1 && words[0] == "tap") {
                scene.tap();
            } else if (words.Length == 1 && words[0] == "ok") {
                scene.clickOk();
            } else if (words.Length == 1 && words[0] == "nomore") {
                scene.clickNoMore();
            } else if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) {
                scene.wait(seconds);
            } else {
                Console.WriteLine("commands: tap, ok, nomore, wait SECONDS");
                continue;
            }
            Console.WriteLine("> " + line.Trim());
            Console.Write(scene.describe());
        }
    }
}

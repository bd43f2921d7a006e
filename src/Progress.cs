/// <summary>
/// The player's choices, kept in memory for the run.
/// </summary>
public static class Progress {
    public static Game game = new Game();
    public static Tutorial tutorial = new Tutorial();

    public class Game {
        public string Hand = "1";
        public string Nail = "8";
        public string CurentTool = "1";
        public string Finger = "1";
        public bool IsPermission;
        public string pathImg;
    }

    public class Tutorial {
        public bool IsArrowTutorial;
    }
}

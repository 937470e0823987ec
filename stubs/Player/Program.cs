// The host's part (a stand-in for the Unity player): starts the game as Unity's player would.
namespace Player
{
    public static class Program
    {
        public static int Main(string[] args) { return 0; }
    }
}

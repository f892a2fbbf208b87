using StandIn;

/// <summary>
/// The game as a console program: builds the scene, then the console host stands in for the screen
/// and touch, reading typed commands until quit. The first frame is drawn before the first touch.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        GameStart.Build();
        Engine.Step();
        ConsoleHost.Run();
    }
}

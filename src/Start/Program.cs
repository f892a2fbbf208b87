using StandIn;

/// <summary>
/// The game as a console program: builds the scene, then the console host stands in for the screen
/// and touch, reading typed commands until quit.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        GameStart.Build();
        ConsoleHost.Run();
    }
}

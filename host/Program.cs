// The start: plays Unity's part (scenes built in code, the frame loop, input from stdin).
public static class Program
{
    public static void Main(string[] args)
    {
    }
}

/// <summary>
/// The file log that Root keeps for the session.
/// </summary>
public class Log
{
}

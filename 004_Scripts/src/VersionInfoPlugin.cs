// Stand-in for the app-version plugin of the phone builds: the version code is the build's own (its assembly's major version).
public class VersionInfoPlugin
{
    private static readonly VersionInfoPlugin instance = new VersionInfoPlugin();

    public static VersionInfoPlugin Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// The build code of the client, compared with the version of each connection.
    /// </summary>
    public int VersionCode
    {
        get { return typeof(VersionInfoPlugin).Assembly.GetName().Version.Major; }
    }
}

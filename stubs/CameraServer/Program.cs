// Stand-in for the video server that go1984Mobile.WebClient talks to: an HTTP server on
// 127.0.0.1 that answers from a data folder. It commands no cameras and serves no live stream.
// Start: dotnet CameraServer.dll PORT DATAFOLDER USER PASSWORD
//
// Data folder:
//   {camera}/                    one folder per camera; a file "ptz" in it marks a PTZ camera
//   {camera}/current.jpg         the camera's current picture
//   {camera}/ptz.txt             the PTZ commands received, one query a line (written here)
//   {camera}/{yyyyMMdd}/{scene}  the scenes of a day: JPEG frames one after another
//   io.txt                       the I/O contacts, lines "name;0" (off) or "name;1" (on)
//
// Requests. All but the scene file need the user's basic credentials (else 401). Answers are
// text lines, pairs written "name;value":
//   /services/logon?client=C                 session;ID version;1.0 server;NAME license;CODE seats;0
//   /services/logoff?session=ID
//   /services/alive?session=ID               404 once the session is unknown
//   /services/cameralist                     camera;1 (PTZ) or camera;0
//   /services/io/list                        the lines of io.txt
//   /services/io/set?name=N&state=S          N is switched to state S
//   /{web}/ptz?camera=C&...                  the query is added to C/ptz.txt
//   /services/playback/recordinglist/{camera}                 the day folders
//   /services/playback/sceneslist/{camera}/{day}              the scene files of that day
//   /services/thumb/{camera}?quality=Q                        current.jpg
//   /services/playback/thumb/{camera}/{day}/{scene}?quality=Q the scene's first JPEG frame
//   /{session}/{camera}/{scene}                               the scene file, from any day
// Pictures are sent as stored; Q is not applied. The licence has no seats, so the client
// refuses every host (Window1.HandleConnected).
using System.Net;
using System.Security.Cryptography;
using System.Text;

const string Version = "1.0";
int port = int.Parse(args[0]);
string data = Path.GetFullPath(args[1]);
string credentials = args[2] + ":" + args[3];
// The licence code comes from the data folder's path.
string licenseCode = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(data)))[..16];
HashSet<string> sessions = new();

HttpListener listener = new();
listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
listener.Start();
Console.WriteLine("listening on 127.0.0.1:" + port);
while (true)
{
    HttpListenerContext context = listener.GetContext();
    try
    {
        Answer(context.Request, context.Response);
    }
    catch (IOException)
    {
        // A missing camera, day, scene or picture.
        context.Response.StatusCode = 404;
    }
    catch (Exception e)
    {
        Console.Error.WriteLine(e.Message);
        context.Response.StatusCode = 500;
    }
    context.Response.Close();
}

void Answer(HttpListenerRequest request, HttpListenerResponse response)
{
    string[] path = request.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();
    var query = request.QueryString;
    // Names stay inside the data folder.
    if (path.Append(query["camera"] ?? "-").Any(p => p is "" or "." or ".." || p.IndexOfAny(['/', '\\']) >= 0))
    {
        response.StatusCode = 400;
        return;
    }
    if (path.Length == 3 && sessions.Contains(path[0]))
    {
        string scene = Directory.GetDirectories(Path.Combine(data, path[1])).Select(d => Path.Combine(d, path[2])).FirstOrDefault(File.Exists);
        Send(response, "application/octet-stream", File.ReadAllBytes(scene ?? throw new FileNotFoundException()));
        return;
    }
    string auth = request.Headers["Authorization"];
    if (auth == null || !auth.StartsWith("Basic ") || Encoding.UTF8.GetString(Convert.FromBase64String(auth[6..])) != credentials)
    {
        response.StatusCode = 401;
        response.AddHeader("WWW-Authenticate", "Basic realm=\"camera server\"");
        return;
    }
    switch (path)
    {
        case ["services", "logon"]:
            string session = Guid.NewGuid().ToString("N");
            sessions.Add(session);
            Console.WriteLine("logon " + query["client"]);
            Lines(response, ["session;" + session, "version;" + Version, "server;" + Path.GetFileName(data), "license;" + licenseCode, "seats;0"]);
            break;
        case ["services", "logoff"]:
            response.StatusCode = sessions.Remove(query["session"] ?? "") ? 200 : 404;
            break;
        case ["services", "alive"]:
            response.StatusCode = sessions.Contains(query["session"] ?? "") ? 200 : 404;
            break;
        case ["services", "cameralist"]:
            Lines(response, Directory.GetDirectories(data).Order().Select(d => Path.GetFileName(d) + (File.Exists(Path.Combine(d, "ptz")) ? ";1" : ";0")));
            break;
        case ["services", "io", "list"]:
            Lines(response, IOs());
            break;
        case ["services", "io", "set"]:
            string[] ios = IOs();
            int i = Array.FindIndex(ios, l => l[..l.LastIndexOf(';')] == query["name"]);
            if (i < 0)
            {
                response.StatusCode = 404;
                break;
            }
            ios[i] = query["name"] + (query["state"] == "1" ? ";1" : ";0");
            File.WriteAllLines(Path.Combine(data, "io.txt"), ios);
            break;
        case [_, "ptz"] when query["camera"] != null && Directory.Exists(Path.Combine(data, query["camera"])):
            File.AppendAllLines(Path.Combine(data, query["camera"], "ptz.txt"), [request.Url.Query.TrimStart('?')]);
            break;
        case ["services", "playback", "recordinglist", var camera]:
            Lines(response, Directory.GetDirectories(Path.Combine(data, camera)).Select(Path.GetFileName).Where(d => d.Length == 8 && d.All(char.IsAsciiDigit)).Order());
            break;
        case ["services", "playback", "sceneslist", var camera, var day]:
            Lines(response, Directory.GetFiles(Path.Combine(data, camera, day)).Select(Path.GetFileName).Order());
            break;
        case ["services", "thumb", var camera]:
            Send(response, "image/jpeg", File.ReadAllBytes(Path.Combine(data, camera, "current.jpg")));
            break;
        case ["services", "playback", "thumb", var camera, var day, var scene]:
            Send(response, "image/jpeg", FirstFrame(File.ReadAllBytes(Path.Combine(data, camera, day, scene))));
            break;
        default:
            response.StatusCode = 404;
            break;
    }
}

string[] IOs()
{
    string file = Path.Combine(data, "io.txt");
    return File.Exists(file) ? File.ReadAllLines(file).Where(l => l.Contains(';')).ToArray() : [];
}

void Lines(HttpListenerResponse response, IEnumerable<string> lines)
{
    Send(response, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(string.Concat(lines.Select(l => l + "\n"))));
}

void Send(HttpListenerResponse response, string type, byte[] body)
{
    response.ContentType = type;
    response.ContentLength64 = body.Length;
    response.OutputStream.Write(body);
}

// From the first start-of-image marker to the next end-of-image marker.
byte[] FirstFrame(byte[] scene)
{
    int start = Marker(scene, 0xD8, 0);
    int end = start < 0 ? -1 : Marker(scene, 0xD9, start + 2);
    if (end < 0)
        throw new FileNotFoundException("no JPEG frame");
    return scene[start..(end + 2)];
}

int Marker(byte[] bytes, byte marker, int from)
{
    for (int i = from; i + 1 < bytes.Length; i++)
    {
        if (bytes[i] == 0xFF && bytes[i + 1] == marker)
            return i;
    }
    return -1;
}

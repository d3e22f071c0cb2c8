/*
 * Runs one host on Unity's low-level NetworkTransport and drives it from the keyboard. Start opens
 * the host with one reliable channel. Each frame, Update lets Space connect that host to itself
 * over loopback and Up Arrow send a fixed string, then polls for one incoming event. Sending
 * relies on the channel id set in Start and the connection id stored by Connect.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Text;

public class NetworkTransportHandler : MonoBehaviour
{
    /// <summary>
    /// Channel index returned by AddChannel; Send passes it so messages travel on the reliable
    /// channel.
    /// </summary>
    private int reliableChanelId;

    private int socketId;

    private int socketPort = 8888;

    private int maxConnections = 6;

    /// <summary>
    /// Set by Connect and read by SendConnectionMessage; it stays 0 until Connect runs.
    /// </summary>
    private int connectionId;

    // Use this for initialization
    void Start()
    {
        // Init has to run before the config is built and the host is added.
        NetworkTransport.Init();

        ConnectionConfig config = new ConnectionConfig();

        reliableChanelId = config.AddChannel(QosType.Reliable);

        HostTopology topology = new HostTopology(config, maxConnections);

        // AddHost returns the host id that Connect, Send, Receive and RemoveHost all take.
        socketId = NetworkTransport.AddHost(topology, socketPort);
    }

    private void OnDestroy()
    {
        // The host is removed first, then Shutdown tears down the transport.
        NetworkTransport.RemoveHost(socketId);
        NetworkTransport.Shutdown();
    }

    private void Update()
    {
        // Space has to be pressed before Up Arrow for sends to carry the id Connect stored.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            Connect();
        }

        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            SendConnectionMessage("Player Command");
        }

        ListenNetwork();
    }

    private void ListenNetwork()
    {
        //We need to create these .. but they will be initialized down below
        int recievingSocketId;
        // This local shadows the field, so receiving never changes which connection Send targets.
        int connectionId;
        int channelId;

        byte[] buffer = new byte[1024];

        int bufferSize = 1024;

        int dataSize;

        byte error;

        // Only one event is taken per call, so at most one is handled per frame; other event types
        // fall through unlogged.
        NetworkEventType recievedEventType = NetworkTransport.Receive(out recievingSocketId, out connectionId, out channelId, buffer, bufferSize, out dataSize, out error);

        if (recievedEventType == NetworkEventType.ConnectEvent)
        {
            Debug.LogError("Someone Connected");
        }
        else if (recievedEventType == NetworkEventType.DataEvent)
        {
            // Clamping keeps the byte count inside the buffer before UTF-8 decoding.
            string message = Encoding.UTF8.GetString(buffer, 0, Mathf.Clamp(dataSize, 0, buffer.Length));

            Debug.LogError(message);
        }
    }

    public void Connect()
    {
        byte error;

        // Connects this host to its own port on loopback, so the same object is both ends of the
        // link.
        connectionId = NetworkTransport.Connect(socketId, "127.0.0.1", socketPort, 0, out error);

        Debug.LogError("Connected to server");
    }

    public void SendConnectionMessage(string message)
    {
        byte error;

        // A null message is sent as an empty string.
        byte[] buffer = Encoding.UTF8.GetBytes(message ?? string.Empty);

        int byteSize = buffer.Length;

        NetworkTransport.Send(socketId, connectionId, reliableChanelId, buffer, byteSize, out error);
    }
}

/*
 * Sends one queued text command to a projector over TCP and turns the projector's replies into
 * power state, UI refreshes and result messages. ConnectAndSend queues sendmessage, opens the
 * socket with a 500 ms limit and starts TCPReceiveThread. The first line read while
 * bConnectAuthentication is set is treated as the authentication greeting: the thread builds
 * strHash from it and calls TCPSend to send the queued message. The receive thread splits incoming
 * data into carriage-return-terminated lines and hands each one to the main thread through queue,
 * locked on this; Update passes one line per frame to CommandAnalyze, which parses it and updates
 * DataManager, UIGroupControl and ProjectorManager. Five seconds after the last received line,
 * ProcessCommandQueue closes the connection and, for power commands, forces the expected state;
 * SocketTcp, bConnectAuthentication, strHash, fCommandtime and isReceiveCommand are read and
 * written by both threads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.Text;
using System.Threading;
using PJLinkTEST4common;

/// <summary>
/// Holds one socket, one receive thread and one send queue, so each component handles a single
/// connection at a time.
/// </summary>
public class unitPJLink : MonoBehaviour
{
    [InspectorLabel("인덱스")]
    public int index = 0;
    [Header(">현재 선택 프로젝터 addr/row/group")]
    public string selGroup = "-1";

    /// <summary>
    /// Lookup key for DataManager.Instance.GetItemDatum and
    /// ProjectorManager.Instance.SetCommandResult. The socket connects to ProjectorIPAddress
    /// instead, so both must name the same projector for results to land on the right item.
    /// </summary>
    public string selProjectorIPAddress = "";
    public int selProjectorRow;
    [InspectorInfo]
    [Header(">명령어 타임")]
    public ProjectorCommandType commandType;
    [SerializeField]
    float fCommandtime = 0;
    [Header(">연결여부")]
    public bool isConnect = false;

    [InspectorInfo]
    private Cls_Authority cls_Auth = new Cls_Authority();
    /// <summary>
    /// Outgoing messages: ConnectAndSend enqueues sendmessage and TCPSend dequeues one per call.
    /// When ConnectAndSend fails, it dequeues again to take its entry back.
    /// </summary>
    private Queue<string> q_send = new Queue<string>();

    [InspectorInfo]
    [Header(">프로젝터 소켓 연결")]
    public string ProjectorIPAddress = "192.168.1.12";
    public int PortNo = 4352;
    /// <summary>
    /// Appended to the random value from the greeting before it goes to cls_Auth.StrHash; it is not
    /// used when the greeting has 0 at index 7.
    /// </summary>
    public string Password = "";

    [InspectorInfo]
    [InspectorLabel(">명령 타입")]
    public ProjectorMessageType selMsgType;

    [Header(">전달 메세지")]
    public string sendmessage;
    /// <summary>
    /// Controls when TCPReceiveThread closes the socket after a read. 0 closes after every read,
    /// but only while sendmessage is empty; 2 closes with a one-in-two chance; any other value,
    /// such as the default 1, keeps the socket open until the five-second timeout.
    /// </summary>
    public byte TcpDisconnect = 1;
    [Header(">수신 메세지")]
    public string resultMsg = "";
    [Header(">대문자 메세지")]
    public bool SendCharCase = true;

    [Header(">명령어 중지된 경우")]
    public bool isRunCommand = false;


    [Header(">명령어 종료")]
    public bool isEndCommand = false;

    [SerializeField]
    private bool bConnectAuthentication = false;

    // TCP socket object
    Socket SocketTcp;

    // TCP receive thread object
    Thread ThreadTCP;

    private bool TotalTest = false;
    /// <summary>
    /// The authentication prefix built from the greeting: the StrHash result when the projector
    /// asks for a password, or empty when it does not. MaskHash replaces it with **** in log
    /// output.
    /// </summary>
    [Header(">수신된 버젼으로 만들어짐")]
    [SerializeField]
    private string strHash;

    //----test
    public byte PasswordTransmit = 0;
    private bool TestWaitFlag = false;
    private int TestLoopCnt = 0;
    private long ResponseMin = 0;
    private long ResponseMax = 0;
    private long ResponseTotal = 0;
    private long ResponseCnt = 0;
    private int Response2cnt = 0;
    private DateTime prevTime;

    /// <summary>
    /// Set by the receive thread for every line and cleared by the five-second timeout; while it is
    /// true, ProcessCommandQueue counts fCommandtime upward.
    /// </summary>
    public bool isReceiveCommand;


    private void Start()
    {
        ResetCommandTimer();
    }

    

    /// <summary>
    /// Restarts the five-second inactivity count; Start calls it.
    /// </summary>
    public void ResetCommandTimer()
    {
        fCommandtime = 0;
    }

    void Update()
    {
        // Runs the timeout check every frame and analyses at most one received line per frame.
        ProcessCommandQueue();
    }

    /// <summary>
    /// Does two independent steps each frame: an inactivity timeout that closes the connection five
    /// seconds after the last received line, then the hand-off of one queued reply to
    /// CommandAnalyze. Only one entry is dequeued per call, so three lines arriving in one read are
    /// analysed over three consecutive frames.
    /// </summary>
    public void ProcessCommandQueue()
    {

        if (isReceiveCommand)
        {
            fCommandtime += Time.deltaTime;

            // Example: the last line resets the count to 0; at 60 frames per second the sum passes
            // 5 about 301 frames later. The branch then runs once, because it clears
            // isReceiveCommand.
            if (fCommandtime > 5)
            {

                isReceiveCommand = false;
                fCommandtime = 0;
                // The socket is closed before the forced state update, whether or not the
                // projector replied with OK.
                CloseTcpConnection();
                // For power commands, the expected state is written even without an OK reply:
                // PowerOFF marks the item off, PowerON below marks it on, and both report
                // "Projector force OK!" as a Power result. If DataManager has no item for
                // selProjectorIPAddress, nothing is updated or reported.
                if (commandType == ProjectorCommandType.PowerOFF)
                {
                    ItemDatum itemDtm = DataManager.Instance.GetItemDatum(selProjectorIPAddress);
                    if (itemDtm != null)
                    {
                        itemDtm.isOn = false;
                        Debug.Log("[force off]########> isOFF: " + itemDtm.isOn.ToString() + " index :" + this.index.ToString() + " selProjectorIPAddress:" + selProjectorIPAddress);
                        UIGroupControl.Instance.SelectProjector();
                        ProjectorManager.Instance.SetCommandResult(selProjectorIPAddress, ProjectorMessageType.Power, "Projector force OK!");
                    }

                }

                if (commandType == ProjectorCommandType.PowerON)
                {
                    ItemDatum itemDtm = DataManager.Instance.GetItemDatum(selProjectorIPAddress);
                    if (itemDtm != null)
                    {
                        itemDtm.isOn = true;
                        Debug.Log("[ force on]########> isON: " + itemDtm.isOn.ToString() + " index :" + this.index.ToString() + " selProjectorIPAddress:" + selProjectorIPAddress);
                        UIGroupControl.Instance.SelectProjector();
                        ProjectorManager.Instance.SetCommandResult(selProjectorIPAddress, ProjectorMessageType.Power, "Projector force OK!");
                    }

                }

                // Set on every timeout, not only for power commands.
                isEndCommand = true;

            }
        }


        //하드웨어에서 수신된 처리
        if (queue.Count > 0)
        {
            string tag, reply;
            // The receive thread enqueues inside lock (this), so the dequeue takes the same lock.
            // The Count check above is outside the lock, and only this method removes entries.
            lock (this) (tag, reply) = queue.Dequeue();
            Debug.Log("[index:" + this.index.ToString() + "]===> cmd :" + tag + " strMsg:" + reply);

            // Every entry is enqueued with the tag "command", so each dequeued line goes to
            // CommandAnalyze.
            if (tag == "command")
            {
                CommandAnalyze(reply);
            }

        }



    }
    /// <summary>
    /// Closes the connection and marks the command as ended. This is the same end state as the
    /// timeout in ProcessCommandQueue, but without any forced power update.
    /// </summary>
    void OnDelayEndCommand()
    {
        CloseTcpConnection();
        isEndCommand = true;
    }

    // Each entry: the tag and its reply line.
    Queue<(string, string)> queue = new Queue<(string, string)>();
    #region -------------------------------------------  TCP 접속시도  -------------------------------------------
    /// <summary>
    /// Queues sendmessage and either sends it at once on an open socket or opens a new connection.
    /// On a new connection it returns true as soon as the socket is connected and the receive
    /// thread has started; the message itself is sent later by TCPReceiveThread when the greeting
    /// arrives. Every failure path returns false after removing a queued message from q_send.
    /// </summary>
    public bool ConnectAndSend()
    {
        Debug.Log("tcp connect=>index:" + this.index.ToString() + " ip :" + ProjectorIPAddress + " port :" + PortNo);
        

        try
        {
            isEndCommand = false;
            // The message is queued before any connection attempt, so the receive thread can send
            // it while handling the greeting.
            Monitor.Enter(q_send);
            q_send.Enqueue(sendmessage);
            Monitor.Exit(q_send);

            // A socket that is set and still connected is reused. CloseTcpConnection,
            // CommandAnalyze or the receive thread may have set SocketTcp to null.
            if (SocketTcp == null || SocketTcp.Connected == false)
            {
                // Create end point object
                IPEndPoint endPoint = new IPEndPoint(IPAddress.Parse(ProjectorIPAddress), PortNo);

                // Create TCP socket object
                SocketTcp = new Socket(endPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);

                // TCP connection request
                var result = SocketTcp.BeginConnect(endPoint, null, null);
                // Waits at most 500 ms for the connect. success is false when the wait times out,
                // and Connected is checked too because the wait handle is also signalled when the
                // connect fails.
                var success = result.AsyncWaitHandle.WaitOne(500);

                
                // On a timeout or a failed connect, "IP address not found" is reported for
                // selProjectorIPAddress as a Power result, and the queued message is removed.
                if (success == false || SocketTcp.Connected == false)
                {
                    SocketTcp.Close();
                    Debug.Log("result ==> Projector IP address not found");
                    isRunCommand = false;
                    ProjectorManager.Instance.SetCommandResult(selProjectorIPAddress, ProjectorMessageType.Power, "IP address not found");
                    isConnect = false;
                    q_send.Dequeue();
                    return false;
                }

                // From here, TCPReceiveThread reads the first line the projector sends as the
                // greeting.
                bConnectAuthentication = true;
                Debug.Log("<color=yelow> Connected TCP ip :" + selProjectorIPAddress + " \r\n </color>");
                //State change

                isConnect = true;
                //Activating TCP receive logging
                ThreadTCP = new Thread(new ThreadStart(TCPReceiveThread));
                // A background thread does not keep the process alive when the application quits.
                ThreadTCP.IsBackground = true;
                ThreadTCP.Start();

                // true here means connected, not sent; the queued message is sent from the receive
                // thread after the greeting.
                return true;
            }
               
            else
            {
                // On an existing connection, TCPSend sends right away. It dequeues the oldest
                // entry, which is the one just queued when the queue held nothing else.
                TCPSend();
                return true;
            }
        }
        catch (FormatException ex)//when not a IP address
        {
            Debug.Log("Error!!::The format of an IP address is inaccurate." + "::" + ex.StackTrace + "\r\n");

            //State change
            bConnectAuthentication = false;
            isConnect = false;
            // Each catch removes the oldest queued entry, which is the one this call added when
            // the queue held nothing else.
            q_send.Dequeue();
            return false;
        }
        catch (ArgumentNullException ex)//When not an input
        {
            Debug.Log("Error!!::null was specified to be an IP address." + "::" + ex.StackTrace + "\r\n");

            //State change
            bConnectAuthentication = false;
            isConnect = false;
            q_send.Dequeue();
            return false;
        }
        catch (SocketException ex)
        {
            // Socket errors shut down and drop the socket, so the next ConnectAndSend builds a new
            // one.
            if (SocketTcp != null)
            {
                if (SocketTcp.Connected == true)
                {
                    SocketTcp.Shutdown(SocketShutdown.Both);
                }
                SocketTcp.Close();
                SocketTcp = null;
            }
            // The two error codes get their own log messages, refused connection and unassignable
            // address as the texts say; all other codes log the stack trace.
            if (ex.ErrorCode == 10061)
            {
                Debug.Log("Error!!::Since it was refused by target computer, it was not connectable." + "::" + ex.ErrorCode.ToString() + "\r\n");

            }
            else if (ex.ErrorCode == 10049)
            {
                Debug.Log("Error!!::Can't assign requested address." + "::" + ex.ErrorCode.ToString() + "\r\n");

            }
            else
            {
                Debug.Log("Error!!::" + ex.StackTrace + "::" + ex.ErrorCode.ToString() + "\r\n");

            }

            //State change
            bConnectAuthentication = false;
            isConnect = false;
            q_send.Dequeue();
            return false;
        }
        catch (Exception ex)
        {
            if (SocketTcp != null)
            {
                if (SocketTcp.Connected == true)
                {
                    SocketTcp.Shutdown(SocketShutdown.Both);
                }
                SocketTcp.Close();
                SocketTcp = null;
            }
            Debug.Log("Error!!::" + ex.StackTrace + "\r\n");

            //State change
            bConnectAuthentication = false;
            isConnect = false;
            q_send.Dequeue();
            return false;
        }
    }
    #endregion

    /// <summary>
    /// Ends the connection from the main thread. It shuts the socket down, waits for the receive
    /// thread, closes and drops the socket, then aborts and drops the thread if it still exists.
    /// Any exception is logged and swallowed, so callers continue.
    /// </summary>
    public void CloseTcpConnection()
    {
        Debug.Log("<color=yellow> TCPClose index:"+index.ToString()+"  </color>");

        try
        {

            if (SocketTcp != null)
            {
                if (SocketTcp.Connected == true)
                {
                    SocketTcp.Shutdown(SocketShutdown.Both);
                    // After the shutdown the caller waits for the receive thread to end (at most
                    // two seconds) before the socket is closed.
                    if (ThreadTCP != null)
                        ThreadTCP.Join(2000);
                }
                // Closing and nulling happen whether or not the socket was still connected, so a
                // later ConnectAndSend creates a new socket.
                SocketTcp.Close();
                SocketTcp = null;
            }
            if (ThreadTCP != null)
            {
                // The thread is aborted even after a successful Join, then ThreadTCP is cleared.
                ThreadTCP.Abort();
                ThreadTCP = null;
            }
            Debug.Log("Close TCP socket.\r\n");
                       
        }
        catch (Exception ex)
        {
            Debug.Log("Error!!::" + ex.StackTrace + "\r\n");
        }
    }

    /// <summary>
    /// Returns text with every occurrence of strHash replaced by ****, so log lines do not show the
    /// authentication prefix. With no hash set, or null text, the input comes back unchanged. For
    /// example, with strHash "AB", the text "AB%1POWR 1" logs as "****%1POWR 1".
    /// </summary>
    private string MaskHash(string text)
    {
        if (string.IsNullOrEmpty(strHash) || text == null)
            return text;
        return text.Replace(strHash, "****");
    }

    #region -------------------------------------------  send mssage  -------------------------------------------
    
    /// <summary>
    /// Sends the oldest queued message. It takes the message off q_send, checks that the socket is
    /// writable, applies the letter case, appends the carriage return and, during authentication,
    /// prefixes strHash. ConnectAndSend calls it on the main thread, and the greeting handling in
    /// TCPReceiveThread and CommandAnalyze also calls it. Socket errors close the socket and clear
    /// the connection flags without rethrowing.
    /// </summary>
    void TCPSend()
    {
          Debug.Log("TCPSend strHash :"+ MaskHash(strHash));
        Monitor.Enter(q_send);
        // The message is removed before the socket checks, so if the socket is not writable or not
        // connected, the message is dropped rather than kept for later.
        String str = q_send.Dequeue().ToString();
        Monitor.Exit(q_send);

        try
        {
            //Is there a connection or not
            if (SocketTcp.Poll(1, SelectMode.SelectWrite) == false)
            {
                return;
            }
            else if (SocketTcp.Connected == false)
            {
                return;
            }

            if (SendCharCase == true)
                str = str.ToUpper();//大文字にします
            else
                str = str.ToLower();//小文字にします
            // Example: sendmessage "%1powr 1" with SendCharCase true becomes "%1POWR 1" followed
            // by a carriage return.
            str = str + "\x0D";

            // The prefix is added only while bConnectAuthentication is true, which is while the
            // greeting is being handled. The greeting code calls TCPSend before clearing the flag,
            // so normally only the message sent in response to the greeting carries strHash.
            if (bConnectAuthentication == true)
            {
                // PasswordTransmit decides when the prefix goes out: 0 always, 2 with a one-in-two
                // chance from Random(1), and any other value never.
                if (PasswordTransmit == 0)//常に送信
                {
                    str = strHash + str;
                }
                else if (PasswordTransmit == 2)//1/2 Random
                {
                    if (Random(1) == 1)
                        str = strHash + str;
                }
            }

            //Data TCP send
            SocketTcp.Send(Encoding.UTF8.GetBytes(str));
             
              Debug.Log("SEND:" + MaskHash(str) + "\n");
        }
        catch (SocketException ex)
        {
            if (SocketTcp != null)
            {
                SocketTcp.Close();
            }
            Debug.Log("Error!!::" + ex.StackTrace + "::" + ex.ErrorCode.ToString() + "\r\n");

            //State change
            bConnectAuthentication = false;
            isConnect = false;
        }
        catch (Exception ex)
        {
            if (SocketTcp != null)
            {
                SocketTcp.Close();
            }
            Debug.Log("Error!!::" + MaskHash(str) + "::" + ex.StackTrace + "\r\n");

            //State change
            bConnectAuthentication = false;
            isConnect = false;
        }
    }

    #endregion

    /// <summary>
    /// This returns the first random byte that falls in 0..max. With max = 1 it yields 0 or 1 with
    /// equal chance. Batches of 100 bytes are drawn until one qualifies, so the loop almost always
    /// ends on the first batch.
    /// </summary>
    private byte Random(byte max)
    {
        byte[] buffer = new byte[100];
        bool searching = true;
        byte value = 0;
        System.Security.Cryptography.RNGCryptoServiceProvider generator = new System.Security.Cryptography.RNGCryptoServiceProvider();

        // When max is 1, each byte qualifies with a chance of 2 in 256. A batch of 100 bytes
        // therefore holds a qualifying byte with a chance of about 54 percent, and each further
        // batch repeats that chance.
        while (searching)
        {
            generator.GetBytes(buffer);

            for (byte i = 0; i < buffer.Length; i++)
            {
                value = buffer[i];
                // Bytes are checked in order and the first one not above max is returned, so for
                // max 1 the result is 0 or 1.
                if (value <= max)
                {
                    searching = false;
                    break;
                }
            }
        }
        generator.Dispose();

        return value;
    }

    #region -------------------------------------------  TCP receive function  -------------------------------------------
    /// <summary>
    /// TCP reception function
    /// </summary>
    void TCPReceiveThread()
    {
        // Runs on the background thread for the life of one connection. It polls every 10 ms,
        // reads what is available, splits it into carriage-return-terminated lines, handles the
        // first line as the greeting and queues every line for ProcessCommandQueue. On an
        // exception or a TcpDisconnect close, the socket is closed and set to null; when the peer
        // closes, the loop just ends.
        byte[] buffer = new byte[1024];
        // Text after the last carriage return of a read, kept so that a line split across two
        // reads is joined.
        string rcvRest = "";

        try
        {
            // Connected reflects the last socket operation, so the zero-byte check below is what
            // notices a remote close.
            while (SocketTcp.Connected)
            {
                // Poll with 1 microsecond returns true when data is waiting or when the connection
                // has been closed; Available tells the two cases apart.
                if (SocketTcp.Poll(1, SelectMode.SelectRead))//もしデータを受信していたら
                {
                    //Gets the size of the receive data
                    int ReceiveByteSize = SocketTcp.Available;

                    //End of loop if the receive data size is what 0 bytes
                    //Because it is the receive data size when originally 0 Bids
                    //On this loop is determined to have lost connection with the other party
                    if (ReceiveByteSize == 0)
                    {
                        // A readable socket with zero bytes available means the other side closed
                        // the connection; the loop ends without closing the socket here.
                        break;
                    }

                    //Data receipt
                    int receivedCount = SocketTcp.Receive(buffer, SocketTcp.Available, SocketFlags.None);
                    
                    if (receivedCount > 0)
                    {
                        // The same lock guards queue against the main thread's dequeue in
                        // ProcessCommandQueue.
                        lock (this)
                        {
                            // Leftover text from the previous read is placed in front of the new
                            // bytes.
                            string rcvStr = rcvRest + Encoding.UTF8.GetString(buffer, 0, receivedCount);

                            // Response timing statistics are gathered only while TestWaitFlag is
                            // set and authentication is finished.
                            if (TestWaitFlag == true && bConnectAuthentication == false)
                            {
                                ResponseCnt++;

                                TimeSpan ts = DateTime.Now - prevTime;

                                ResponseTotal += ts.Milliseconds;

                                if (ts.Milliseconds > ResponseMax)
                                    ResponseMax = ts.Milliseconds;
                                if (ts.Milliseconds < ResponseMin)
                                    ResponseMin = ts.Milliseconds;
                                if (ts.Milliseconds > 2000)
                                    Response2cnt++;
                            }

                        
                            // Each carriage-return-terminated line is handled in turn. A carriage
                            // return at index 0 stops the loop, and any text after the last
                            // carriage return is kept for the next read.
                            while (rcvStr.IndexOf("\x0D") > 0)
                            {


                                // strMsg keeps the terminating carriage return. It is overwritten
                                // for every line, so each line is queued with its tag for the main
                                // thread.
                                strMsg = rcvStr.Substring(0, rcvStr.IndexOf("\x0D") + 1);

                                //If the authentication processing

                                if (bConnectAuthentication)
                                {

                                    // The greeting has its status digit at index 7, as in "PJLINK
                                    // 1 ABCD" followed by a carriage return. 1 means a password is
                                    // required, and Substring(9, Length - 10) takes the random
                                    // value between the space and the carriage return: "ABCD" from
                                    // this 14-character line. 0 means no password, so strHash is
                                    // emptied.
                                    if (strMsg.Substring(7, 1) == "1")
                                    {
                                        //認証に必要な文字列を生成する
                                        strHash = cls_Auth.StrHash(strMsg.Substring(9, strMsg.Length - 10) + Password);
                                        //Required to test Automatically sent
                                        TCPSend();
                                        // The flag is cleared only after TCPSend, so the queued
                                        // message can be prefixed with strHash. Any other digit
                                        // clears the flag without sending and leaves the message
                                        // in q_send.
                                        bConnectAuthentication = false;
                                    }
                                    else if (strMsg.Substring(7, 1) == "0")
                                    {
                                        strHash = "";
                                        TCPSend();
                                        bConnectAuthentication = false;
                                    }
                                    else
                                    {
                                        bConnectAuthentication = false;
                                    }
                                    Debug.Log("===>strHash:" + MaskHash(strHash) + "\n");
                                }

                                Debug.Log("[TCPReceiveThread] ===>[index:" + index.ToString() + "] RECV:" + strMsg + "\n");

                                // The tag and the reply text are queued here and processed on the
                                // main thread in ProcessCommandQueue.
                                queue.Enqueue(("command", strMsg));
                                // Every received line restarts the five-second timeout and
                                // switches it on.
                                fCommandtime = 0;
                                isReceiveCommand = true;
                                

                                // Removes the handled line and its carriage return; the loop
                                // condition then looks for the next one.
                                rcvStr = rcvStr.Remove(0, rcvStr.IndexOf("\x0D")+1);

                            }
                            // Example: a read of "%1POWR=OK" plus a carriage return plus "%1PO"
                            // queues the first line and leaves "%1PO". LastIndexOf returns -1
                            // there, so Substring(0) keeps the whole remainder for the next read.
                            rcvRest = rcvStr.Substring(rcvStr.LastIndexOf("\x0D") + 1);
                        }

                        // With TcpDisconnect 0 and an empty sendmessage, the socket is closed
                        // after every read that delivered data, and the thread ends.
                        if (TcpDisconnect == 0 && sendmessage == "")
                        {
                            if (SocketTcp != null)
                            {
                                if (SocketTcp.Connected == true)
                                {
                                    SocketTcp.Shutdown(SocketShutdown.Both);
                                }
                                SocketTcp.Close();
                                SocketTcp = null;
                            }
                            bConnectAuthentication = false;
                            Debug.Log("Close TCP socket(every time).\r\n");
                            break;
                        }
                        else if (TcpDisconnect == 2 && Random(1) == 1)
                        {
                            // With TcpDisconnect 2, Random(1) returns 1 half the time, so about
                            // every second read closes the socket and ends the thread.
                            if (SocketTcp != null)
                            {
                                if (SocketTcp.Connected == true)
                                {
                                    SocketTcp.Shutdown(SocketShutdown.Both);
                                }
                                SocketTcp.Close();
                                SocketTcp = null;
                            }
                            bConnectAuthentication = false;
                            Debug.Log("Close TCP socket(Random).\r\n");
                            break;
                        }
                        

                    }
                    // Short pauses keep the poll loop from spinning.
                    Thread.Sleep(10);
                }
                Thread.Sleep(10);
            }

            Thread.Sleep(10);
        }
        catch (SocketException ex)
        {
            // Socket errors on this thread shut down and drop the socket; with TotalTest false,
            // the thread returns at once.
            if (SocketTcp != null)
            {
                if (SocketTcp.Connected == true)
                {
                    SocketTcp.Shutdown(SocketShutdown.Both);
                }
                SocketTcp.Close();
                SocketTcp = null;
            }
            Debug.Log("Error!!::" + ex.StackTrace + "::" + ex.ErrorCode.ToString() + "\r\n");

            //State change
            bConnectAuthentication = false;
            if (TotalTest == false)
                return;
        }
        catch (NullReferenceException)
        {
        }
        catch (Exception ex)
        {
            // A NullReferenceException ends the thread in the catch above without logging or
            // closing; any other exception shuts down and drops the socket here.
            if (SocketTcp != null)
            {
                if (SocketTcp.Connected == true)
                {
                    SocketTcp.Shutdown(SocketShutdown.Both);
                }
                SocketTcp.Close();
                SocketTcp = null;
            }
            Debug.Log("Error!!::" + ex.StackTrace + "\r\n");

            //State change
            bConnectAuthentication = false;
            if (TotalTest == false)
                return;
        }
        Thread.Sleep(5);
    }
    #endregion





    /// <summary>
    /// The last line split off by TCPReceiveThread, written on that thread; the copy passed to
    /// CommandAnalyze comes from queue.
    /// </summary>
    public string strMsg;
    /// <summary>
    /// Parses one reply line on the main thread. It drops lines that fail the format test, handles
    /// a greeting still flagged for authentication and stops on an ERRA reply. It then uses the
    /// character after the first one to choose the class 1 or class 2 table. Within a class, the
    /// command name is characters 2 to 5 and the answer is the text between '=' and the first
    /// carriage return; an error code or OK sets sRes first, so per-command parsing runs only for
    /// data answers.
    /// </summary>
    private void CommandAnalyze(string reply)
    {



        // Kept raw, carriage return included.
        this.resultMsg = reply;
        Debug.Log("[index :" + this.index.ToString() + "]==>command analyze :" + reply);
        string sRes = "";

        // A line is rejected only when all three conditions hold: its first carriage return is not
        // its last character, it does not start with PJLINK in any case, and it does not start
        // with %. The socket is then shut down and dropped.
        if (reply.IndexOf("\x0D") != reply.Length - 1 && reply.Substring(0, 6).ToUpper() != "PJLINK" && reply.Substring(0, 1) != "%")
        {
            //Not in the format PJLink
            Debug.Log("Not PJLink Command!!!\r\n");

            SocketTcp.Shutdown(SocketShutdown.Both);
            SocketTcp.Close();
            SocketTcp = null;
            bConnectAuthentication = false;
            Debug.Log("Close TCP socket!!!\r\n");
            return;
        }


        // Handles the greeting the same way as TCPReceiveThread. The receive thread clears
        // bConnectAuthentication before it queues a line, so a greeting already handled there
        // arrives here with the flag false.
        if (bConnectAuthentication)
        {
            //%1PJLINK 0\r
            //%1PJLINK 1 XXX(authentication information)
            if (reply.Substring(7, 1) == "1")
            {
                //認証に必要な文字列を生成する
                strHash = cls_Auth.StrHash(reply.Substring(9, reply.Length - 10) + Password);
                //検証に必要なテストを自動で送る
                TCPSend();
                bConnectAuthentication = false;
                return;
            }
            else if (reply.Substring(7, 1) == "0")
            {
                //Because it is a no authentication
                strHash = "";
                TCPSend();
                bConnectAuthentication = false;
                return;
            }
            else
            {
                bConnectAuthentication = false;
                return;

            }
        }
        else
        {
            //ID or Password in the case of a response will be "ERRA".
            if (reply.Substring(7, reply.Length - 8) == "ERRA")
            {
                // Example: "PJLINK ERRA" with its carriage return is 12 characters, and
                // Substring(7, 4) gives "ERRA". This is logged as a wrong password, and nothing
                // else is done with the reply.
                Debug.Log("Password is wrong!\r\n");
                return;
            }
        }




        // PROJECTORをチェックするCHECK処理
        if (reply.Substring(1, 1) == "1")
        {

            //Get the command type
            string command = reply.Substring(2, 4).ToUpper();
            //Get the answer
            int stPoint = reply.IndexOf("=");
            // Example: "%1POWR=1" plus a carriage return gives command "POWR", stPoint 6 and
            // edPoint 8, so the answer below is Substring(7, 1), which is "1".
            int edPoint = reply.IndexOf("\x0D");

            // Without '=' the line carries no answer, and the method returns before isRunCommand
            // is cleared.
            if (stPoint < 0)
            {
                Debug.Log("PJLink Command Error!!!\r\n");
                return;
            }

            string answer = reply.Substring(stPoint + 1, edPoint - (stPoint + 1));

            // Error codes and OK become fixed texts here. Because sRes is then not empty, each
            // command case below skips its own parsing and keeps this text.
            if (answer == "ERR1")
            {
                sRes = "Unfdefined Command Error!!!";
            }
            else if (answer == "ERR2")
            {
                sRes = "Out of Parameter!";
            }
            else if (answer == "ERR3")
            {
                sRes = "Unavailable Time!";
            }
            else if (answer == "ERR4")
            {
                sRes = "Projector Failure!";
            }
            else if (answer == "OK")
            {
                sRes = "Projector set OK!";
            }


            // Of these commands, only POWR and LAMP pass a result to ProjectorManager; the others
            // only log sRes after the switch.
            switch (command)
            {
                case "POWR":
                    #region---------------------power
                    if (sRes == "")
                    {
                        // The first answer character is parsed as a byte and matched against the
                        // Cls_Constant power values.
                        switch (byte.Parse(answer.Substring(0, 1)))
                        {
                            case Cls_Constant.C_Powr_off:
                                {
                                    sRes = "Power OFF";
                                    break;
                                }
                            case Cls_Constant.C_Powr_on:
                                {
                                    sRes = "Power ON";
                                    break;
                                }
                            case Cls_Constant.C_Powr_cool:
                                {
                                    sRes = "Power Cooling";
                                    break;
                                }
                            case Cls_Constant.C_Powr_warm:
                                {
                                    sRes = "Power Warm up";
                                    break;
                                }
                            default:
                                if (sRes != "Projector set OK!")
                                    sRes = "Unfdefined Command Error!!!";
                                break;
                        }
                    }

                    Debug.Log("[PWR] index : " + this.index.ToString()+ " commandType:"+commandType.ToString()+" str1 :" + sRes+" selProjectorIPAddress:"+selProjectorIPAddress);
                    //power on
                    if (commandType == ProjectorCommandType.PowerON)
                    {
                        // A power-on command changes the item only on an OK answer; it then marks
                        // the item on, refreshes the selection view and reports the Power result.
                        // Error answers leave the item unchanged and report nothing.
                        if (sRes == "Projector set OK!")
                        {
                            ItemDatum itemDtm = DataManager.Instance.GetItemDatum(selProjectorIPAddress);
                            
                            if (itemDtm != null)
                            {
                                itemDtm.isOn = true;
                                UIGroupControl.Instance.SelectProjector();
                                ProjectorManager.Instance.SetCommandResult(selProjectorIPAddress, ProjectorMessageType.Power, sRes);
                            }
                        }
                    }
                    else if (commandType == ProjectorCommandType.PowerOFF)//power off
                    {
                        // Same as for PowerON, but isOn is set to false.
                        if (sRes == "Projector set OK!")
                        {
                            ItemDatum itemDtm = DataManager.Instance.GetItemDatum(selProjectorIPAddress);
                            if (itemDtm != null)
                            {
                                itemDtm.isOn = false;
                                UIGroupControl.Instance.SelectProjector();
                                ProjectorManager.Instance.SetCommandResult(selProjectorIPAddress, ProjectorMessageType.Power, sRes);
                            }
                        }
                    }
                    else if (commandType == ProjectorCommandType.PowerCHECK)
                    {
                        // A power check reports the state, whatever it is. OFF marks the item off,
                        // ON and warm-up mark it on, and cooling or an error text leaves isOn
                        // unchanged. The UI refresh and the PowerCheck result are sent even when
                        // no item is found.
                        ItemDatum itemDtm = DataManager.Instance.GetItemDatum(selProjectorIPAddress);
                        if (itemDtm != null)
                        {
                            if (sRes == "Power OFF")
                            {
                                itemDtm.isOn = false;
                                Debug.Log("[power off]########> isON: " + itemDtm.isOn.ToString() + " index :" + this.index.ToString() + " selProjectorIPAddress:" + selProjectorIPAddress);

                            }

                            else if (sRes == "Power ON" || sRes == "Power Warm up")
                            {
                                itemDtm.isOn = true;
                                Debug.Log("[power on]########> isON: " + itemDtm.isOn.ToString() + " index :" + this.index.ToString() + " selProjectorIPAddress:" + selProjectorIPAddress);
                            }
                        }
                        UIGroupControl.Instance.SelectProjector();
                        ProjectorManager.Instance.SetCommandResult(selProjectorIPAddress, ProjectorMessageType.PowerCheck, sRes);
                    }
                    #endregion
                    break;
                case "INPT":
                    #region
                    // Cls_InputNumber.convInputNum2GuiNum converts the answer into an input type,
                    // which picks the label; the second out value is discarded.
                    if (sRes == "")
                    {
                        //Convert mutual number and number of GUI
                        Cls_InputNumber.convInputNum2GuiNum(answer, out int inputType, out _);
                        //Determining the answer
                        switch (inputType)
                        {
                            case Cls_Constant.C_Inpt_rgb:
                                sRes = "Input RGB <NUM>";
                                break;
                            case Cls_Constant.C_Inpt_video:
                                sRes = "Input VIDEO <NUM>";
                                break;
                            case Cls_Constant.C_Inpt_digital:
                                sRes = "Input DIGITAL <NUM>";
                                break;
                            case Cls_Constant.C_Inpt_strage:
                                sRes = "Input STRAGE <NUM>";
                                break;
                            case Cls_Constant.C_Inpt_network:
                                sRes = "Input NETWORK <NUM>";
                                break;
                            default:
                                if (sRes != "Projector set OK!")
                                    sRes = "Unfdefined Command Error!!!";
                                break;
                        }

                        // The placeholder becomes the second answer character, so an answer of
                        // "12" gives its input type's label followed by "2".
                        if (sRes != "Unfdefined Command Error!!!")
                            sRes = sRes.Replace("<NUM>", answer.Substring(1, 1));
                    }

                    Debug.Log("[INPT] index : " + this.index.ToString() + " str1 :" + sRes);
                    #endregion
                    break;
                case "AVMT":
                    #region
                    if (sRes == "")
                    {
                        // The first answer digit selects video, sound or both, and the second
                        // selects on or off. For example, target C_Avmt_sound with state C_Avmt_on
                        // gives "AvMute Audio mute ON".
                        int muteTarget = int.Parse(answer.Substring(0, 1));
                        int muteState = int.Parse(answer.Substring(1, 1));
                        if (muteTarget == Cls_Constant.C_Avmt_video && muteState == Cls_Constant.C_Avmt_on)
                        {
                            sRes = "AvMute Video mute ON";
                        }
                        else if (muteTarget == Cls_Constant.C_Avmt_video && muteState == Cls_Constant.C_Avmt_off)
                        {
                            sRes = "AvMute Video mute OFF";
                        }
                        else if (muteTarget == Cls_Constant.C_Avmt_sound && muteState == Cls_Constant.C_Avmt_on)
                        {
                            sRes = "AvMute Audio mute ON";
                        }
                        else if (muteTarget == Cls_Constant.C_Avmt_sound && muteState == Cls_Constant.C_Avmt_off)
                        {
                            sRes = "AvMute Audio mute OFF";
                        }
                        else if (muteTarget == Cls_Constant.C_Avmt_both && muteState == Cls_Constant.C_Avmt_on)
                        {
                            sRes = "AvMute Video & Audio mute ON";
                        }
                        else if (muteTarget == Cls_Constant.C_Avmt_both && muteState == Cls_Constant.C_Avmt_off)
                        {
                            sRes = "AvMute Video & Audio mute OFF";
                        }
                        else
                        {
                            if (sRes != "Projector set OK!")
                                sRes = "Unfdefined Command Error!!!";
                        }
                    }

                    #endregion
                    break;
                case "ERST":
                    #region
                    if (sRes == "")
                    {
                        // One count per status value, indexed by the value.
                        byte[] statusCount = new byte[3];

                        //Determining the answer
                        for (byte i = 0; i < 6; i++)
                        {
                            // Each of the six answer characters is one status. The text assigned
                            // in these branches is discarded when sRes is reset below; only the
                            // counts are used.
                            int status = int.Parse(answer.Substring(i, 1));
                            if (status == Cls_Constant.C_Erst_noerr)
                            {
                                sRes = "No Error";
                                statusCount[Cls_Constant.C_Erst_noerr]++;
                            }

                            else if (status == Cls_Constant.C_Erst_warning)
                            {
                                sRes = "Warning";
                                statusCount[Cls_Constant.C_Erst_warning]++;
                            }
                            else if (status == Cls_Constant.C_Erst_err)
                            {
                                sRes = "Error";
                                statusCount[Cls_Constant.C_Erst_err]++;
                            }
                        }
                        sRes = "";

                        // Example: if two positions hold C_Erst_err and one holds C_Erst_warning,
                        // sRes becomes "Error:2    Warning:1    ". With no error or warning
                        // counts, it is "No Error".
                        if (statusCount[Cls_Constant.C_Erst_err] != 0)
                            sRes = sRes + "Error:" + statusCount[Cls_Constant.C_Erst_err].ToString() + "    ";

                        if (statusCount[Cls_Constant.C_Erst_warning] != 0)
                            sRes = sRes + "Warning:" + statusCount[Cls_Constant.C_Erst_warning].ToString() + "    ";

                        if (sRes == "")
                            sRes += "No Error";
                    }

                    #endregion
                    break;
                case "LAMP":
                    #region
                    if (sRes == "")
                    {
                        //Convert a string to an Array
                        string[] fields = answer.Split(' ');

                        // Fields alternate between lamp hours and lamp state. Example: "1200 1 800
                        // 0" gives "No.1\t1200\t ON\r\n" followed by "No.2\t800\t OFF\r\n". A
                        // state other than 0 or 1 adds nothing.
                        for (byte i = 0; i < fields.Length; i++)
                        {
                            if (i % 2 == 1)//Was one-dimensional light state
                            {
                                if (fields[i] == "0")
                                    sRes += " OFF\r\n";
                                else if (fields[i] == "1")
                                    sRes += " ON\r\n";
                            }
                            else
                            {
                                sRes += "No." + ((i / 2) + 1).ToString() + "\t" + fields[i] + "\t";
                            }

                        }
                    }
                    Debug.Log("[LAMP] index : " + this.index.ToString() + " str1 :" + sRes);

                    // The lamp result is passed on only while the UI's selected group is selGroup;
                    // it is logged either way.
                    if(UIGroupControl.Instance.SelectedGroupId == selGroup)
                          ProjectorManager.Instance.SetCommandResult(selProjectorIPAddress, ProjectorMessageType.Lamp, sRes);
                    #endregion
                    break;
                case "INST":
                    #region
                    if (sRes == "")
                    {
                        //Convert a string to an Array
                        string[] fields = answer.Split(' ');


                        // Each space-separated field gets its own numbered line: "11 21" gives
                        // "No.1\t11\r\n" followed by "No.2\t21\r\n".
                        for (int i = 0; i < fields.Length; i++)
                        {
                            sRes += "No." + (i + 1).ToString() + "\t" + fields[i] + "\r\n";
                        }
                    }

                    #endregion
                    break;
                case "NAME":
                    #region
                    // The name's UTF-8 bytes are logged as space-separated hex pairs, with a
                    // warning above 64 bytes; the answer becomes the result either way.
                    byte[] name = Encoding.UTF8.GetBytes(answer);
                    if (name.Length > 64)
                    {
                        Debug.Log("parameter is over 64 bytes.\r\n");
                    }

                    string hex = "";
                    for (int i = 0; i < name.Length; i++)
                    {
                        hex = hex + name[i].ToString("X2") + " ";
                    }
                    Debug.Log(hex.TrimEnd()+"\r\n"); 

                    if (sRes == "")
                    {
                        sRes = answer;
                    }
                    #endregion
                    break;
                case "INF1":
                    #region
                    if (sRes == "")
                    {
                        // INF1, INF2 and INFO return the answer text, with a warning logged when
                        // it is longer than 32 UTF-8 bytes.
                        if (Encoding.UTF8.GetBytes(answer).Length > 32)
                        {
                            Debug.Log("parameter is over 32 bytes.\r\n");
                        }

                        sRes = answer;
                    }
                    #endregion
                    break;
                case "INF2":
                    #region
                    if (sRes == "")
                    {
                        if (Encoding.UTF8.GetBytes(answer).Length > 32)
                        {
                            Debug.Log("parameter is over 32 bytes.\r\n");
                        }

                        sRes = answer;
                    }
                    #endregion
                    break;
                case "INFO":
                    #region
                    if (sRes == "")
                    {
                        if (Encoding.UTF8.GetBytes(answer).Length > 32)
                        {
                            Debug.Log("parameter is over 32 bytes.\r\n");
                        }

                        sRes = answer;
                    }
                    #endregion
                    break;
                case "CLSS":
                    #region
                    // The answer is passed through as the result.
                    if (sRes == "")
                        sRes = answer;

                    #endregion
                    break;
                default:
                    break;
            }
            Debug.Log("[index :" + this.index.ToString() + "] result 1==>  " + sRes);
            // Cleared after every class 1 reply that reaches the switch, unknown commands
            // included.
            isRunCommand = false;
            return;
        }
        #region
        else if (reply.Substring(1, 1) == "2")
        {
            // Class 2 replies use the same layout and error texts as class 1, but none of their
            // results leave this method; they are only logged.
            string command = reply.Substring(2, 4).ToUpper();
            //Get the answer
            int stPoint = reply.IndexOf("=");
            int edPoint = reply.IndexOf("\x0D");

            if (stPoint < 0)
            {
                Debug.Log("PJLink Command Error!!!\r\n");
                return;
            }

            string answer = reply.Substring(stPoint + 1, edPoint - (stPoint + 1));

            if (answer == "ERR1")
            {
                sRes = "Unfdefined Command Error!!!";
            }
            else if (answer == "ERR2")
            {
                sRes = "Out of Parameter!";
            }
            else if (answer == "ERR3")
            {
                sRes = "Unavailable Time!";
            }
            else if (answer == "ERR4")
            {
                sRes = "Projector Failure!";
            }
            else if (answer == "OK")
            {
                sRes = "Projector set OK!";
            }
            switch (command)
            {
                case "INPT"://Input switching
                    #region
                    //Determining the answer
                    if (sRes == "")
                    {
                        //Convert mutual number and number of GUI
                        Cls_InputNumber.convInputNum2GuiNum(answer, out int inputType, out _);
                        //Determining the answer
                        switch (inputType)
                        {
                            case Cls_Constant.C_Inpt_rgb:
                                sRes = "Input RGB <NUM>";
                                break;
                            case Cls_Constant.C_Inpt_video:
                                sRes = "Input VIDEO <NUM>";
                                break;
                            case Cls_Constant.C_Inpt_digital:
                                sRes = "Input DIGITAL <NUM>";
                                break;
                            case Cls_Constant.C_Inpt_strage:
                                sRes = "Input STRAGE <NUM>";
                                break;
                            case Cls_Constant.C_Inpt_network:
                                sRes = "Input NETWORK <NUM>";
                                break;
                            default:
                                if (sRes != "Projector set OK!")
                                    sRes = "Unfdefined Command Error!!!";
                                break;
                        }

                        if (sRes != "Unfdefined Command Error!!!")
                            sRes = sRes.Replace("<NUM>", answer.Substring(1, 1));
                    }
                    #endregion
                    break;
                case "INST":
                    #region
                    if (sRes == "")
                    {
                        //Convert a string to an Array
                        string[] fields = answer.Split(' ');


                        for (int i = 0; i < fields.Length; i++)
                        {
                            sRes += "No." + (i + 1).ToString() + "\t" + fields[i] + "\r\n";
                        }
                    }

                    #endregion
                    break;
                case "SNUM":
                    #region
                    if (sRes == "")
                    {
                        // SNUM and SVER measure the answer with ASCII encoding and log a warning
                        // above 64 bytes; the text itself becomes the result.
                        if (Encoding.ASCII.GetBytes(answer).Length > 64)
                        {
                            Debug.Log("parameter is over 64 bytes.\r\n");
                        }

                        sRes = answer;
                    }

                    #endregion
                    break;
                case "SVER":
                    #region
                    if (sRes == "")
                    {
                        if (Encoding.ASCII.GetBytes(answer).Length > 64)
                        {
                            Debug.Log("parameter is over 64 bytes.\r\n");
                        }

                        sRes = answer;
                    }
                    #endregion
                    break;
                case "INNM":
                    #region
                    // As for NAME, the input name is logged in hex, but without a length check.
                    byte[] name = Encoding.UTF8.GetBytes(answer);

                    string hex = "";
                    
                    for (int i = 0; i < name.Length; i++)
                    {
                        hex = hex + name[i].ToString("X2")+" ";
                    }
                    Debug.Log(hex.TrimEnd() + "\r\n"); 
                    if (sRes == "")
                    {
                        sRes = answer;
                    }
                    #endregion
                    break;
                case "IRES":
                    #region
                    if (sRes == "")
                        sRes = answer;
                   
                    #endregion
                    break;
                case "RRES":
                    #region
                    if (sRes == "")
                        sRes = answer;

                    #endregion
                    break;
                case "FILT":
                    #region
                    if (sRes == "")
                        sRes = answer;

                    #endregion
                    break;
                case "RLMP":
                    #region
                    if (sRes == "")
                        sRes = answer;

                    #endregion
                    break;
                case "RFIL":
                    #region
                    if (sRes == "")
                        sRes = answer;

                    #endregion
                    break;
                case "FREZ":
                    #region
                    if (sRes == "")
                    {
                        // The first answer character is matched against the Cls_Constant freeze
                        // values.
                        switch (byte.Parse(answer.Substring(0, 1)))
                        {
                            case Cls_Constant.C_Freeze_off:
                                {
                                    sRes = "Freeze OFF";
                                }
                                break;
                            case Cls_Constant.C_Freeze_on:
                                {
                                    sRes = "Freeze ON";
                                }
                                break;
                            default:
                                if (sRes != "Projector set OK!")
                                    sRes = "Unfdefined Command Error!!!";
                                break;
                        }
                    }

                    #endregion
                    break;
            }
            Debug.Log("[index :" + this.index.ToString() + "] err result 2 ==>  " + sRes);
            // As for class 1, isRunCommand is cleared once an answered class 2 reply has been
            // handled.
            isRunCommand = false;
        }
        #endregion


    }

}

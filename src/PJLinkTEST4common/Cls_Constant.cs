/*
 * Holds PJLink command codes, reply codes, status numbers and display messages as constants, plus
 * a table that records which commands each protocol class accepts. The static constructor fills
 * the table, and CommandCheck only looks a command up there and tests whether the slot for the
 * given class is set. The numeric groups reuse the same small values, e.g. C_On, C_Powr_off and
 * C_Lamp_off are all 0, so a number means something only next to the command it belongs to.
 */
using System.Collections.Generic;

namespace PJLinkTEST4common
{
    // PJLink規格の定数定義
    public class Cls_Constant
    {
        //　状態定数1
        public const byte C_On = 0;
        public const byte C_Off = 1;
        public const byte C_Random = 2;
        public const byte C_Filesel = 3;

        // 状態定数2
        // 電源状態用定数
        public const byte C_Powr_off = 0;
        public const byte C_Powr_on = 1;
        public const byte C_Powr_cool = 2;
        public const byte C_Powr_warm = 3;

        // 入力切替用定数
        public const byte C_Inpt_rgb = 1;
        /// <summary>
        /// The input types 1 to 5 match the first character allowed by the INPT and INNM patterns
        /// in the table below, e.g. digital input 1 is "31".
        /// </summary>
        public const byte C_Inpt_video = 2;
        public const byte C_Inpt_digital = 3;
        public const byte C_Inpt_strage = 4;
        public const byte C_Inpt_network = 5;

        // AV muteコマンド用定数
        public const byte C_Avmt_video = 1;
        public const byte C_Avmt_sound = 2;
        public const byte C_Avmt_both = 3;
        /// <summary>
        /// C_Avmt_on and C_Avmt_off form the second character of the mute argument, after
        /// C_Avmt_video, C_Avmt_sound or C_Avmt_both as the first; the AVMT pattern accepts
        /// "[1-3][01]", so video and audio mute on is "31".
        /// </summary>
        public const byte C_Avmt_on = 1;
        public const byte C_Avmt_off = 0;

        // エラー状態用定数
        public const byte C_Erst_noerr = 0;
        public const byte C_Erst_warning = 1;
        public const byte C_Erst_err = 2;

        // ランプ状態定数
        public const byte C_Lamp_off = 0;
        public const byte C_Lamp_on = 1;

        // 問い合わせ結果用定数
        public const byte C_Pj_normal = 0;
        public const byte C_Pj_unavailable = 1;
        public const byte C_Pj_failure = 2;

        // 画面フリーズ状態定数
        public const byte C_Freeze_off = 0;
        public const byte C_Freeze_on = 1;

        /// <summary>
        /// 変数
        /// </summary>
        private static Dictionary<string, string[]> cmdArgment;

        // コマンド定義
        public const string C_com_Power = "POWR";
        public const string C_com_Input = "INPT";
        public const string C_com_Avmute = "AVMT";
        public const string C_com_Errstatus = "ERST";
        public const string C_com_Lamp = "LAMP";
        public const string C_com_Inputstatus = "INST";
        public const string C_com_Name = "NAME";
        public const string C_com_Infomation = "INFO";
        public const string C_com_Infomation1 = "INF1";
        public const string C_com_Infomation2 = "INF2";
        public const string C_com_Class = "CLSS";
        public const string C_com_Success = "OK";
        public const string C_com_Undefine = "ERR1";
        public const string C_com_OutofParam = "ERR2";
        public const string C_com_Unavailable = "ERR3";
        public const string C_com_PjFailure = "ERR4";
        public const string C_com_AuthErr = "ERRA";
        public const string C_com_Pjlink = "PJLINK";

        // ST3145
        public const string C_com_SerialNumber = "SNUM";
        public const string C_com_SoftwareVersion = "SVER";
        public const string C_com_InputTerminalName = "INNM";
        public const string C_com_InputResolution = "IRES";
        public const string C_com_RecommendedResolution = "RRES";
        public const string C_com_FilterUsageTime = "FILT";
        public const string C_com_ReplacementLamp = "RLMP";
        public const string C_com_ReplacementFilter = "RFIL";
        public const string C_com_Freeze = "FREZ";

        // ST3156
        public const string C_com_SpVol = "SVOL";
        public const string C_com_MicVol = "MVOL";

        /// <summary>
        /// SRCH has no entry in the command table, so CommandCheck returns false for it at every
        /// class.
        /// </summary>
        public const string C_com_Search = "SRCH";


        // 通知用response定義
        public const string C_noti_LinkUp = "LKUP";
        /// <summary>
        /// ERST, POWR and INPT here hold the same strings as the matching C_com_ constants, so
        /// comparing a received code against either gives the same result.
        /// </summary>
        public const string C_noti_ErrorStatus = "ERST";
        public const string C_noti_Power = "POWR";
        public const string C_noti_InputChangeEnd = "INPT";

        // メッセージ定義
        public const string C_msg_Notpjcom = "Not PJLink Command!!!";
        public const string C_msg_Pjcomerr = "PJLink Command Error!!!";
        public const string C_msg_Undefine = "Unfdefined Command Error!!!";
        public const string C_msg_AuthErr = "Password is wrong!";
        public const string C_msg_Success = "Projector set OK!";
        public const string C_msg_Unavailable = "Unavailable Time!";
        public const string C_msg_Pjfailure = "Projector Failure!";
        public const string C_msg_OutofParam = "Out of Parameter!";
        public const string C_msg_PowrOn = "Power ON";
        public const string C_msg_PowrOff = "Power OFF";
        public const string C_msg_PowrCool = "Power Cooling";
        public const string C_msg_PowrWarm = "Power Warm up";
        /// <summary>
        /// The input messages carry a literal &lt;NUM&gt; token; nothing in this class fills it in.
        /// </summary>
        public const string C_msg_InptRgb = "Input RGB <NUM>";
        public const string C_msg_InptVideo = "Input VIDEO <NUM>";
        public const string C_msg_InptDigital = "Input DIGITAL <NUM>";
        public const string C_msg_InptStrage = "Input STRAGE <NUM>";
        public const string C_msg_InptNetwork = "Input NETWORK <NUM>";
        public const string C_msg_AvmtVideoOn = "AvMute Video mute ON";
        public const string C_msg_AvmtVideoOff = "AvMute Video mute OFF";
        public const string C_msg_AvmtSoundOn = "AvMute Audio mute ON";
        public const string C_msg_AvmtSoundOff = "AvMute Audio mute OFF";
        public const string C_msg_AvmtBothOn = "AvMute Video & Audio mute ON";
        public const string C_msg_AvmtBothOff = "AvMute Video & Audio mute OFF";
        public const string C_msg_ErstNoerr = "No Error";
        public const string C_msg_ErstWarning = "Warning";
        public const string C_msg_ErstErr = "Error";
        public const string C_msg_FileNon = "File is not found";
        public const string C_msg_NotNum = "Please input a numerical value.";
        public const string C_msg_NgValue = "Please input a value.";
        public const string C_msg_NgValue2 = "Please check the contents of the Input terminal name.";
        public const string C_msg_LocalIpNon = "Local IP address not found";
        public const string C_msg_PjIpNon = "Projector IP address not found";
        public const string C_msg_FrezOn = "Freeze ON";
        public const string C_msg_FrezOff = "Freeze OFF";
        public const string C_msg_Search = "ACKN";

        public const string C_msg_NgPortNo = "Input value is too big or too small.\nPlease input a proper value.";
        /// <summary>
        /// C_msg_NgOverFlow holds exactly the same text as C_msg_NgPortNo.
        /// </summary>
        public const string C_msg_NgOverFlow = "Input value is too big or too small.\nPlease input a proper value.";

        //コマンド対応判定
        public static bool CommandCheck(string command, int pjClass)
        {
            // Class 0 or below is rejected first because the index below is pjClass - 1; every
            // table entry has two slots, so pjClass must be 1 or 2.
            if (pjClass <= 0)
                return false;

            // Only whether the slot is non-null matters; the pattern text is not evaluated here.
            // Example: SNUM has {null, "?"}, so class 1 gives false and class 2 true; an unknown
            // command gives false without a lookup error because ContainsKey is tested first.
            return cmdArgment.ContainsKey(command) && (cmdArgment[command][pjClass - 1] != null);
        }

        /// <summary>
        /// Runs once before the first call to CommandCheck, so cmdArgment is already filled when it
        /// is read.
        /// </summary>
        static Cls_Constant()
        {
            // Each value holds one slot per class: index 0 for class 1, index 1 for class 2. A
            // null slot means the command is not accepted at that class; otherwise the slot holds
            // the allowed argument as a pattern, e.g. POWR takes 0, 1 or ? at class 1 only, while
            // INPT widens its second character to letters at class 2.
            cmdArgment = new Dictionary<string, string[]>()
            {
                { C_com_Power, new string[] { @"[01?]", null } },
                { C_com_Input, new string[] { @"([1-5][1-9]|?)", @"([1-5][1-9A-Za-z]|?)" } },
                { C_com_Avmute, new string[] { @"([1-3][01]|?)", null } },
                { C_com_Errstatus, new string[] { @"?", null } },
                { C_com_Lamp, new string[] { @"?", null } },
                { C_com_Inputstatus, new string[] { @"?", @"?" } },
                { C_com_Name, new string[] { @"?", null } },
                { C_com_Infomation, new string[] { @"?", null } },
                { C_com_Infomation1, new string[] { @"?", null } },
                { C_com_Infomation2, new string[] { @"?", null } },
                { C_com_Class, new string[] { @"?", null } },
                { C_com_SerialNumber, new string[] { null, @"?" } },
                { C_com_SoftwareVersion, new string[] { null, @"?" }},
                { C_com_InputTerminalName, new string[] { null, @"([1-5][1-9A-Za-z]|?)" }},
                { C_com_InputResolution, new string[] { null, @"?" }},
                { C_com_RecommendedResolution, new string[] { null, @"?" }},
                { C_com_FilterUsageTime, new string[] { null, @"?" }},
                { C_com_ReplacementLamp, new string[] { null, @"?" }},
                { C_com_ReplacementFilter, new string[] { null, @"?" }},
                { C_com_SpVol, new string[] { null, @"[01?]" }},
                { C_com_MicVol, new string[] { null, @"[01?]" }},
                { C_com_Freeze, new string[] { null, @"[01?]" }},
            };
        }
    }
}

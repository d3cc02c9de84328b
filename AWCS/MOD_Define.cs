/*
 * Holds the application's shared state as static members. These cover database settings, login and
 * user details, URLs and paths, Win32 window constants with their User32 imports, and a named
 * mutex created during static initialization. Mod_dbmySQL.myDB_Connect reads the database fields
 * to build its ODBC connection string, so they must be filled before the first connect. The nested
 * classes are row types made of public settable properties. Only arrCustMonthGroupInsert carries
 * logic, adding counts into one of its G columns by reflection. CustInfo and CitizenInfo can copy
 * themselves, and CitizenGroupInfo builds a tree of groups whose Expand state raises change
 * notifications.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading;

namespace AWCS
{
    public static class MOD_Define
    {
        /// <summary>
        /// These match the Win32 constants of the same names. GWL_EXSTYLE is the index passed to
        /// GetWindowLong and SetWindowLong to read or write a window's extended style.
        /// WS_EX_CLIENTEDGE is one bit of that style, so it is added with OR and removed with AND
        /// NOT on the value read back.
        /// </summary>
        public const Int32 GWL_EXSTYLE = (-20);
        public const Int32 WS_EX_CLIENTEDGE = 0x00000200;
        /// <summary>
        /// WM_NCLBUTTONDOWN with wParam HTCAPTION tells a window the left button went down on its
        /// caption. Sent right after ReleaseCapture, it is the usual way to let the system drag a
        /// window from wherever the user pressed.
        /// </summary>
        public const Int32 WM_NCLBUTTONDOWN = 0xA1;
        public const Int32 HTCAPTION = 0x02;
        /// <summary>
        /// Written by the mtx initializer below. It is true only when that call created the named
        /// system mutex, and false when a mutex with that name already existed. It reads false
        /// until MOD_Define's static fields have been initialized.
        /// </summary>
        public static bool bCreated;
        //-----------------------------------------------------------
        public static string gs_myDBID;
        /// <summary>
        /// With gs_myDBID above, these are concatenated into the connection string in
        /// Mod_dbmySQL.myDB_Connect as server, Uid, pwd, port and Database. A field left null
        /// becomes an empty part of that string. The connect log line repeats IP, port and database
        /// name but not the ID or password.
        /// </summary>
        public static string gs_myDBPW;
        public static string gs_myDBPort;
        public static string gs_myDBName;
        public static string gs_myDBIP;
        // 업그레이드 추가
        public static string gs_UpdateIP;
        //-----------------------------------------------------------

        public static string gs_Name;
        /// <summary>
        /// Session details of the user, stored as strings and readable from anywhere. Nothing in
        /// this class sets or clears them, so they keep their values until other code overwrites
        /// them.
        /// </summary>
        public static string gs_ID;
        public static string gs_APPID;
        public static string gs_Pw;
        public static string gs_LoginIP;
        public static string gs_GroupLoginCD;
        public static string gs_GroupLoginNM;
        public static string gs_GroupLoginCD2;
        public static string gs_GroupLoginNM2;
        public static string gs_SearchFlag;
        public static string gs_DeptCD;
        public static string gs_DeptNM;
        // AICC 통합 관리자 작업
        public static string gs_STT_SERVER;
        // AICC 통합 관리자 작업 끝
        // 5회 로그인 시 물림처리 변경
        public static string gs_LOGIN_FAIL;
        /// <summary>
        /// Kept as strings like every other setting here, so code that needs a number must parse
        /// them first.
        /// </summary>
        public static string gs_NO_LOGIN_DAY;
        public static string gs_NO_PWD_DAY;
        public static string gs_UploadURL;
        public static string gs_IMGDownURL;

        /// <summary>
        /// This is the only string field in the class with an initial value; every other string
        /// field starts null.
        /// </summary>
        public static string gs_PROGRAM_LOG = "자동경고발신 시스템";

        //-----------------------------------------------------------
        public static long gs_Timer = 0L;

        public static string gs_CUST_TIME1;
        public static string gs_CUST_TIME2;
        public static string gs_CUST_TIME3;
        public static string gs_IMAGEPATH;
        public static string gs_SET_URL;

        /// <summary>
        /// The int-typed SetWindowLong returns the slot's previous value. Changing the extended
        /// style is therefore a read-modify-write: GetWindowLong with GWL_EXSTYLE, change the bits,
        /// then SetWindowLong.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "SetWindowLong")]
        public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
        [DllImport("User32.dll", EntryPoint = "GetWindowLong")]
        public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        /// <summary>
        /// Releases the mouse capture held by the calling thread, and returns false when the call
        /// fails.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "ReleaseCapture")]
        public static extern bool ReleaseCapture();

        /// <summary>
        /// SendMessage blocks until the target window's procedure has handled the message, then
        /// returns its result. WParam and LParam are passed as plain ints.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        public static extern int SendMessage(
          IntPtr hWnd, // handle to destination window
          int uMsg, // message
          int WParam, // first message parameter
          int LParam // second message parameter
          );

        /// <summary>
        /// Created with initial ownership requested, and .NET grants that ownership only when this
        /// call creates the system mutex, as reported through bCreated. The owner is whichever
        /// thread first caused MOD_Define's static fields to initialize, and only that thread can
        /// release it.
        /// </summary>
        public static Mutex mtx = new Mutex(true, "MyMutex", out bCreated);

        #region 자동경고발신 모듈 종료
        // 통계조회 변수
        public class arrCustInsert
        {
            /// <summary>
            /// Unlike most row classes here, the count is an int rather than a string, so it can be
            /// summed without parsing.
            /// </summary>
            public string secondCD { get; set; }
            public string mon { get; set; }
            public int InsertCnt { get; set; }
        }

        public class arrSecondList
        {
            public string secondCD { get; set; }
            public string secondNM { get; set; }
        }

        /// <summary>
        /// Each mon row has seven string columns, kind0 to kind6, plus a separate key string.
        /// </summary>
        public class arrCustMonthInsert
        {
            public string mon { get; set; }
            public string kind0 { get; set; }
            public string kind1 { get; set; }
            public string kind2 { get; set; }
            public string kind3 { get; set; }
            public string kind4 { get; set; }
            public string kind5 { get; set; }
            public string kind6 { get; set; }
            public string key { get; set; }
        }

        /// <summary>
        /// Has a mon column, an all column and 41 columns named G10000 to G10040. AddGroupCnt finds
        /// a column by building its name, so a code outside that range has no column and is
        /// skipped.
        /// </summary>
        public class arrCustMonthGroupInsert
        {
            public string mon { get; set; }
            public string all { get; set; }
            public string G10000 { get; set; }
            public string G10001 { get; set; }
            public string G10002 { get; set; }
            public string G10003 { get; set; }
            public string G10004 { get; set; }
            public string G10005 { get; set; }
            public string G10006 { get; set; }
            public string G10007 { get; set; }
            public string G10008 { get; set; }
            public string G10009 { get; set; }
            public string G10010 { get; set; }
            public string G10011 { get; set; }
            public string G10012 { get; set; }
            public string G10013 { get; set; }
            public string G10014 { get; set; }
            public string G10015 { get; set; }
            public string G10016 { get; set; }
            public string G10017 { get; set; }
            public string G10018 { get; set; }
            public string G10019 { get; set; }
            public string G10020 { get; set; }
            public string G10021 { get; set; }
            public string G10022 { get; set; }
            public string G10023 { get; set; }
            public string G10024 { get; set; }
            public string G10025 { get; set; }
            public string G10026 { get; set; }
            public string G10027 { get; set; }
            public string G10028 { get; set; }
            public string G10029 { get; set; }
            public string G10030 { get; set; }
            public string G10031 { get; set; }
            public string G10032 { get; set; }
            public string G10033 { get; set; }
            public string G10034 { get; set; }
            public string G10035 { get; set; }
            public string G10036 { get; set; }
            public string G10037 { get; set; }
            public string G10038 { get; set; }
            public string G10039 { get; set; }
            public string G10040 { get; set; }

            // 그룹 코드의 G 열에 건수를 더한다 ("N0" 글자). G 열이 없는 코드는 더하지 않는다.
            public void AddGroupCnt(string secondGid, int cnt)
            {
                // For secondGid "10003" this finds the public property G10003. The lookup is
                // case-sensitive, and a null secondGid still yields the name "G", which matches
                // nothing.
                System.Reflection.PropertyInfo prop = typeof(arrCustMonthGroupInsert).GetProperty("G" + secondGid);
                // The column must already hold a number such as "0" or "1,234", because an unset
                // column reads as an empty string that Convert.ToInt32 cannot parse. With a comma
                // group separator, "1,234" plus 5 becomes 1239 and is stored as "1,239". The all
                // column is not updated here.
                if (prop != null)
                    prop.SetValue(this, (Convert.ToInt32(Convert.ToString(prop.GetValue(this)).Replace(",", "")) + cnt).ToString("N0"));
            }
        }

        /// <summary>
        /// Holds mon and monID, an all column, six count columns cnt10 to cnt15, and the columns
        /// per1 and per2, all as strings.
        /// </summary>
        public class arrGroupCallstts
        {
            public string mon { get; set; }
            public string monID { get; set; }
            public string all { get; set; }
            public string cnt10 { get; set; }
            public string cnt11 { get; set; }
            public string cnt12 { get; set; }
            public string cnt13 { get; set; }
            public string cnt14 { get; set; }
            public string cnt15 { get; set; }
            public string per1 { get; set; }
            public string per2 { get; set; }
        }

        /// <summary>
        /// Uses the same count columns as arrGroupCallstts, but is keyed by mon and key instead of
        /// monID and has no per1 or per2.
        /// </summary>
        public class arrMonthCallstts
        {
            public string mon { get; set; }
            public string all { get; set; }
            public string cnt10 { get; set; }
            public string cnt11 { get; set; }
            public string cnt12 { get; set; }
            public string cnt13 { get; set; }
            public string cnt14 { get; set; }
            public string cnt15 { get; set; }
            public string key { get; set; }
        }

        /// <summary>
        /// Carries both the primary and the second gid and nm values in a single row.
        /// </summary>
        public class arrGroupList
        {
            public string primarygid { get; set; }
            public string secondgid { get; set; }
            public string primarynm { get; set; }
            public string secondnm { get; set; }
        }

        /// <summary>
        /// level and parentGid are strings here, while CitizenGroupInfo holds level as an int, so
        /// moving a row between the two needs a parse.
        /// </summary>
        public class arrCitizenGroupList
        {
            public string citizenGid { get; set; }
            public string citizenName { get; set; }
            public string level { get; set; }
            public string parentGid { get; set; }
        }

        /// <summary>
        /// idx is an int, while every other column, loginfail and lastlogin included, is a string.
        /// </summary>
        public class arrManagerList
        {
            public string mon { get; set; }
            public int idx { get; set; }
            public string secondnm { get; set; }
            public string secondgid { get; set; }
            public string manid { get; set; }
            public string mannm { get; set; }
            public string loginfail { get; set; }
            public string lastlogin { get; set; }
            public string pwch { get; set; }
            public string useyn { get; set; }
            public string searchLevel { get; set; }
            public string citizengid { get; set; }
        }

        public class arrCampKindList
        {
            public string kind1cd { get; set; }
            public string kind1nm { get; set; }
        }

        public class arrMentList
        {
            public string mon { get; set; }
            public int idx { get; set; }
            public string mentcd { get; set; }
            public string mentnm { get; set; }
            public string ment { get; set; }
            public string mentgender { get; set; }
            public string mentinsertNm { get; set; }
            public string mentinsertID { get; set; }
            public string secondCD { get; set; }
            public string useyn { get; set; }
        }

        /// <summary>
        /// stime, etime, timegap, days, trycnt and cust_count are all strings, so any arithmetic or
        /// time comparison on them must parse them first.
        /// </summary>
        public class arrDeptKindList
        {
            public int idx { get; set; }
            public string mon { get; set; }
            public string primarygid { get; set; }
            public string secondgid { get; set; }
            public string deptgid { get; set; }
            public string deptgnm { get; set; }
            public string campkind { get; set; }
            public string campkindnm { get; set; }
            public string stime { get; set; }
            public string etime { get; set; }
            public string timegap { get; set; }
            public string days { get; set; }
            public string trycnt { get; set; }
            public string cust_count { get; set; }
            public string ment { get; set; }
        }

        public class arrImageList
        {
            public string mon { get; set; }
            public string imgpath { get; set; }
            public string insertdt { get; set; }
            public string custkey { get; set; }
        }

        public class arrCitizenCheckList
        {
            public string mon { get; set; }
            public string citizenKind { get; set; }
            public string checkDate { get; set; }
            public string custkey { get; set; }
        }

        /// <summary>
        /// Carries two image paths per row, imgpath1 and imgpath2, matching CitizenInfo's IMG_PATH
        /// and IMG_PATH2.
        /// </summary>
        public class arrCitizenImageList
        {
            public string mon { get; set; }
            public string citizenKind { get; set; }
            public string imgpath1 { get; set; }
            public string imgpath2 { get; set; }
            public string insertdt { get; set; }
            public string custkey { get; set; }
        }

        /// <summary>
        /// arrStateList and arrCitizenStateList have the same shape but are separate types, so a
        /// list of one cannot be assigned to a variable of the other.
        /// </summary>
        public class arrStateList
        {
            public string cd { get; set; }
            public string nm { get; set; }
        }

        public class arrCitizenStateList
        {
            public string cd { get; set; }
            public string nm { get; set; }
        }

        /// <summary>
        /// idx is the only int; every other column is a string.
        /// </summary>
        public class arrCustFindTel
        {
            public int idx { get; set; }
            public string kind { get; set; }
            public string obtime { get; set; }
            public string dnis { get; set; }
            public string telno { get; set; }
            public string result { get; set; }
            public string dur { get; set; }
        }

        public class arrCustFindTelCnt
        {
            public string telno { get; set; }
            public string obcnt { get; set; }
            public string custKey { get; set; }
        }
        #endregion

        /// <summary>
        /// Codes and names sit in separate properties: campcd/campnm, deptcd/deptnm,
        /// secondcd/secondnm, campkindcd/campkindnm and result/resultnm. Nothing here keeps a pair
        /// consistent, so whoever sets one must set its partner.
        /// </summary>
        public class CustInfo
        {
            public bool IsSelected { get; set; }
            public Int32 orderby { get; set; }

            public string campcd { get; set; }
            public string deptcd { get; set; }

            public string campnm { get; set; }
            public string deptnm { get; set; }

            public string custnm { get; set; }

            public string etc { get; set; }
            public string telno { get; set; }
            public string memo { get; set; }

            public string sdate { get; set; }
            public string edate { get; set; }

            public string stime { get; set; }
            public string etime { get; set; }

            public string stimeR { get; set; }
            public string etimeR { get; set; }

            public string timegap { get; set; }
            public string obdays { get; set; }
            public string trycnt { get; set; }
            public string makecnt { get; set; }
            public string custcount { get; set; }
            public string concnt { get; set; }

            public string ment { get; set; }
            public string insertdt { get; set; }
            public string insertdtfull { get; set; }
            public string updatedt { get; set; }

            public string custlevel { get; set; }

            public string primarycd { get; set; }
            public string secondnm { get; set; }
            public string secondcd { get; set; }

            public string result { get; set; }
            public string resultnm { get; set; }

            public string campkindnm { get; set; }
            public string campkindcd { get; set; }

            public string insertnm { get; set; }

            public string mon { get; set; }

            public string custkey { get; set; }

            public string stopdate { get; set; }
            public string stopdatefull { get; set; }
            public string stopyn { get; set; }
            public string listimg { get; set; }
            
            public string stt { get; set; }                             // STT 데이터  
            public string sttPath { get; set; }                         // STT 데이터  

            /// <summary>
            /// MemberwiseClone copies every backing field. All of them are bool, Int32 or immutable
            /// strings, so editing the copy never changes the original. Any property of a mutable
            /// reference type would be shared between the two objects.
            /// </summary>
            public CustInfo DeepCopy()
            {
                return (CustInfo)this.MemberwiseClone();
            }
        }

        public class CitizenInfo
        {
            public string mon { get; set; }

            public bool IsSelected { get; set; }
            public Int32 ORDERBY { get; set; }

            public string CUST_KEY { get; set; }             // 고유키
            public string PRIMARY_GID { get; set; }          // 기본조직
            public string SECOND_GID { get; set; }           // 하위조직
            public string TELNO { get; set; }                // 전화번호
            public string CITIZEN1_NAME { get; set; }         // 고객명
            public string CITIZEN2_NAME { get; set; }         // 고객명
            public string DEPT_GID { get; set; }             // 부서코드
            public string DEPTNAME { get; set; }             // 부서명
            public string CUST_NAME { get; set; }            // 고객명
            public string CUST_ETC { get; set; }             // 고객사유("")           
            public string IMG_PATH { get; set; }             // 이미지패스
            public string IMG_PATH2 { get; set; }            // 이미지패스
            public string INSERTID { get; set; }             // 작업자ID
            public string INSERTNAME { get; set; }           // 작업자이름(insertnm)
            public string INSERTDATE { get; set; }           // 입력일자
            public string UPDATEDATE { get; set; }           // 수정일자
            public string CITIZEN_KIND { get; set; }         // 시민신고 종류
            public string CITIZEN_DATE { get; set; }         // 신고일자
            public string CITIZEN_AREA { get; set; }         // 장소
            public string CHECK_ID { get; set; }             // 승인자ID
            public string CHECK_NAME { get; set; }           // 승인자이름
            public string CHECK_DATE { get; set; }           // 승인일자
            public string REJECT_COMMENT { get; set; }       // 반려사유

            /// <summary>
            /// Works the same way as CustInfo.DeepCopy: every property is a bool, Int32 or string,
            /// so the shallow clone is fully independent of the original.
            /// </summary>
            public CitizenInfo DeepCopy()
            {
                return (CitizenInfo)this.MemberwiseClone();
            }
        }

        /// <summary>
        /// A tree node that owns an ObservableCollection of child nodes, with level, parentID and
        /// parentName describing where it sits. Only Expand raises PropertyChanged, so edits to the
        /// other properties do not refresh a bound view.
        /// </summary>
        public class CitizenGroupInfo : INotifyPropertyChanged
        {
            #region CLASS 멤버변수 및 속성
            public string citizenID { get; set; }
            public string citizenName { get; set; }
            public int level { get; set; }
            public string parentID { get; set; }
            public string parentName { get; set; }
            /// <summary>
            /// This field is public. Writing it directly skips both the change check and the
            /// notification, so set Expand instead when a view must see the change.
            /// </summary>
            public bool _Expand;
            public bool Expand
            {
                get { return _Expand; }
                // Raises PropertyChanged only when the value actually changes, so setting Expand
                // to its current value does nothing.
                set { if (_Expand != value)
                    {
                        _Expand = value;
                        NotifyPropertyChanged("Expand"); 
                    }
                }
            }
            public ObservableCollection<CitizenGroupInfo> SubCitizenGroupInfo { get; set; }
            #endregion

            #region CLASS 이벤트 처리
            public event PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// Raises PropertyChanged with the given name when at least one handler is attached;
            /// with no handler attached, the call does nothing.
            /// </summary>
            private void NotifyPropertyChanged(string propertyName)
            {
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
            /// <summary>
            /// Raises the same event through a protected virtual method that derived classes can
            /// override. Expand calls NotifyPropertyChanged instead, so an override here does not
            /// see Expand changes.
            /// </summary>
            protected virtual void OnPropertyChanged(string propertyName)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
            #endregion

            #region CLASS 생성자
            public CitizenGroupInfo()
            {
                // Every node starts with an empty child list, so SubCitizenGroupInfo can be
                // iterated or appended to without a null check unless it is reassigned.
                SubCitizenGroupInfo = new ObservableCollection<CitizenGroupInfo>();

            }
            #endregion
        }

        

        public class CitizenGroupInfoTreeView
        {
            /// <summary>
            /// Items is not initialized, so it stays null until a collection is assigned.
            /// </summary>
            public ObservableCollection<CitizenGroupInfo> Items { get; set; }
        }

        #region 자동경고발신모듈 종료
        /// <summary>
        /// Each group1/group2 row holds an all column and twelve month columns, month1 to month12,
        /// all as strings.
        /// </summary>
        public class arrPerfMonthGroupInsert
        {
            public string mon { get; set; }
            public string group1 { get; set; }
            public string group2 { get; set; }
            public string all { get; set; }
            public string month1 { get; set; }
            public string month2 { get; set; }
            public string month3 { get; set; }
            public string month4 { get; set; }
            public string month5 { get; set; }
            public string month6 { get; set; }
            public string month7 { get; set; }
            public string month8 { get; set; }
            public string month9 { get; set; }
            public string month10 { get; set; }
            public string month11 { get; set; }
            public string month12 { get; set; }
        }

        public class arrMonthSttsPerf
        {
            public string mon { get; set; }
            public string group2 { get; set; }
            public string all { get; set; }
            public string cnt10 { get; set; }
            public string cnt11 { get; set; }
            public string key { get; set; }
        }

        /// <summary>
        /// Each monthN column has a matching monthNCalc, and all has allCalc, so one row holds 13
        /// value pairs besides its group, insertName and deptName columns.
        /// </summary>
        public class arrCalcMonthGroupInsert
        {
            public string mon { get; set; }
            public string group1 { get; set; }
            public string group2 { get; set; }
            public string insertName { get; set; }
            public string deptName { get; set; }
            public string all { get; set; }
            public string allCalc { get; set; }
            public string month1 { get; set; }
            public string month1Calc { get; set; }
            public string month2 { get; set; }
            public string month2Calc { get; set; }
            public string month3 { get; set; }
            public string month3Calc { get; set; }
            public string month4 { get; set; }
            public string month4Calc { get; set; }
            public string month5 { get; set; }
            public string month5Calc { get; set; }
            public string month6 { get; set; }
            public string month6Calc { get; set; }
            public string month7 { get; set; }
            public string month7Calc { get; set; }
            public string month8 { get; set; }
            public string month8Calc { get; set; }
            public string month9 { get; set; }
            public string month9Calc { get; set; }
            public string month10 { get; set; }
            public string month10Calc { get; set; }
            public string month11 { get; set; }
            public string month11Calc { get; set; }
            public string month12 { get; set; }
            public string month12Calc { get; set; }
        }

        /// <summary>
        /// Repeats CitizenGroupInfo's citizenID, citizenName, int level, parentID and parentName,
        /// and adds insert and dept id/name pairs. It has no child collection and no change
        /// notification.
        /// </summary>
        public class arrMonthSttsCalc
        {
            public string citizenID { get; set; }
            public string citizenName { get; set; }
            public int level { get; set; }
            public string parentID { get; set; }
            public string parentName { get; set; }
            public string insertID { get; set; }
            public string insertName { get; set; }
            public string deptID { get; set; }
            public string deptName { get; set; }
        }
        #endregion
    }
}

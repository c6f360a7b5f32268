/*
 * Fetches a camera's recordings from a server in two stages: first the list of days that have
 * recordings, then, on request, the list of scenes for one day. Each request is queued on the
 * thread pool and reads the plain-text reply one entry per line. It reports back through
 * DayListReceivedEvent or SceneListReceivedEvent, which are raised on the pool thread. Busy and
 * received flags are shared between callers and workers under lock (this). They make a second
 * request return false instead of starting a duplicate download. The Refresh methods clear the
 * received flag first so that a fetch runs again.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Net;
using System.IO;

namespace go1984Mobile {

    /// <summary>
    /// Holds the day list for the single camera given at construction, plus one RecordDay per line
    /// that the server returned.
    /// </summary>
    public class Recording {

        #region Events

        /// <summary>
        /// Raised after a day-list download finishes, even when the server answered with a non-OK
        /// status, but not when an exception was thrown; handlers should check DayListReceived.
        /// </summary>
        public event EventHandler DayListReceivedEvent;
        /// <summary>
        /// Raised whenever a scene download ends, whether it succeeded, got a non-OK status or
        /// threw; handlers should check RecordDay.ScenesReceived on the event argument.
        /// </summary>
        public event EventHandler<SceneListReceivedEventArgs> SceneListReceivedEvent;

        #endregion Events

        private WebClient webClient;
        private String cameraName;
        private bool dayListReceived;
        /// <summary>
        /// True from the moment a day-list download is queued until its worker finishes, so
        /// RequestDayList does not queue a second one.
        /// </summary>
        private bool requestDayListActive;
        private List<RecordDay> daysList;

        public Recording(WebClient WebClient, String CameraName) {
            this.WebClient = WebClient;
            this.CameraName = CameraName;
            DayListReceived = false;
            DayList = new List<RecordDay>();
        }

        public WebClient WebClient {
            get {
                return webClient;
            }
            private set {
                webClient = value;
            }
        }
        public String CameraName {
            get {
                return cameraName;
            }
            private set {
                cameraName = value;
            }
        }

        public bool DayListReceived {
            get {
                return dayListReceived;
            }
            private set {
                dayListReceived = value;
            }
        }
        public bool RequestDayListActive {
            get {
                return requestDayListActive;
            }
            private set {
                requestDayListActive = value;
            }
        }

        /// <summary>
        /// Clears the received flag so RequestDayList will fetch again; it still returns false if a
        /// download is already running.
        /// </summary>
        public bool RefreshDayList() {
            lock (this) {
                DayListReceived = false;
                return RequestDayList();
            }
        }
        /// <summary>
        /// Returns true only when a new download was queued; it returns false if one is running or
        /// the list is already received.
        /// </summary>
        public bool RequestDayList() {
            lock (this) {
                if (RequestDayListActive == true || DayListReceived == true)
                    return false;
                RequestDayListActive = true;
                ThreadPool.QueueUserWorkItem(WorkRequestDayList, CameraName);
                return true;
            }
        }
        /// <summary>
        /// Runs on a pool thread; state is not read because CameraName is used directly.
        /// </summary>
        private void WorkRequestDayList(object state) {
            try {
                try {
                    this.WebClient.LogInfo("Recording.WorkRequestDayList");
                    using (HttpWebResponse response = this.WebClient.Get("/services/playback/recordinglist/" + CameraName)) {
                        if (response.StatusCode == HttpStatusCode.OK) {
                            using (Stream stream = response.GetResponseStream()) {
                                // Response streams of .NET Core have no timeouts of their own.
                                if (stream.CanTimeout) {
                                    stream.ReadTimeout = Config.Data.Timeout;
                                    stream.WriteTimeout = Config.Data.Timeout;
                                }
                                using (StreamReader reader = new StreamReader(stream)) {
                                    // The clear and the refill happen under the lock, so readers
                                    // who also lock this instance never see a half-filled list.
                                    lock (this) {
                                        DayList.Clear();
                                        String day;
                                        while ((day = reader.ReadLine()) != null) {
                                            // Add the record day to the list
                                            DayList.Add(new RecordDay(day));
                                        }
                                        reader.Close();
                                        // On a non-OK reply this flag stays false, which leaves
                                        // the old list in place and allows a later RequestDayList
                                        // to try again.
                                        DayListReceived = true;
                                        RequestDayListActive = false;
                                    }
                                }
                            }
                        }
                        else {
                            this.WebClient.LogInfo("Recording.WorkRequestDayList = " + response.StatusDescription);
                        }
                        response.Close();
                    }
                    // This sits outside the OK branch, so it also runs after a non-OK status.
                    if (DayListReceivedEvent != null) {
                        DayListReceivedEvent(this, new EventArgs());
                    }
                }
                catch (Exception e) {
                    this.WebClient.LogError("Recording.WorkRequestDayList: " + e.Message);
                    LogError.Instance.Writeln(e);
                }
                finally {
                    // Clearing the flag here covers the exception and non-OK paths, which skip the
                    // assignment inside the read loop.
                    lock (this) {
                        RequestDayListActive = false;
                    }
                }
            }
            catch (Exception e) {
                LogError.Instance.Writeln(e);
            }
        }

        /// <summary>
        /// Matches the day against each entry's eight-digit yyyyMMdd text and returns the first
        /// match, or null if none matches or the list has not been loaded yet.
        /// </summary>
        public RecordDay FindRecordDay(DateTime Day) {
            RecordDay recordDayFound;
            lock (this) {
                recordDayFound = null;
                foreach (RecordDay recordDay in DayList) {
                    if (recordDay.Day == Day.ToString("yyyyMMdd")) {
                        recordDayFound = recordDay;
                        break;
                    }
                }
            }
            return recordDayFound;
        }

        public bool RefreshScenesOfDay(DateTime Day) {
            lock (this) {
                // The lock is reentrant, so the nested lock in FindRecordDay does not block the
                // same thread.
                return RefreshScenesOfDay(FindRecordDay(Day));
            }
        }
        /// <summary>
        /// A null RecordDay is passed on, and RequestScenesOfDay then returns false for it.
        /// </summary>
        public bool RefreshScenesOfDay(RecordDay RecordDay) {
            lock (this) {
                if (RecordDay != null)
                    RecordDay.ScenesReceived = false;
                return RequestScenesOfDay(RecordDay);
            }
        }
        public bool RequestScenesOfDay(DateTime Day) {
            lock (this) {
                return RequestScenesOfDay(FindRecordDay(Day));
            }
        }
        /// <summary>
        /// Returns false for null, for a day whose scenes are already loaded, or for one whose
        /// download is in progress; otherwise it marks the day as receiving and queues the worker.
        /// </summary>
        public bool RequestScenesOfDay(RecordDay RecordDay) {
            lock (this) {
                if (RecordDay == null)
                    return false;
                if (RecordDay.ScenesReceived == true)
                    return false;
                if (RecordDay.ScenesReceiving == true)
                    return false;
                RecordDay.ScenesReceiving = true;
                ThreadPool.QueueUserWorkItem(WorkRequestScenesOfDay, RecordDay);
                return true;
            }
        }
        /// <summary>
        /// This worker has no inner catch, so an exception passes through the finally block, which
        /// still resets the flag and raises the event, and is then logged by the outer catch.
        /// </summary>
        private void WorkRequestScenesOfDay(object state) {
            try {
                RecordDay recordDay = state as RecordDay;
                try {
                    this.WebClient.LogInfo("Recording.WorkRequestScenesOfDay" + recordDay.Day);
                    using (HttpWebResponse response = this.WebClient.Get("/services/playback/sceneslist/" + CameraName + "/" + recordDay.Day)) {
                        if (response.StatusCode == HttpStatusCode.OK) {
                            using (Stream stream = response.GetResponseStream()) {
                                // Response streams of .NET Core have no timeouts of their own.
                                if (stream.CanTimeout) {
                                    stream.ReadTimeout = Config.Data.Timeout;
                                    stream.WriteTimeout = Config.Data.Timeout;
                                }
                                using (StreamReader reader = new StreamReader(stream)) {
                                    lock (this) {
                                        recordDay.SceneList.Clear();
                                        String scene;
                                        while ((scene = reader.ReadLine()) != null) {
                                            // Add the scene to the list
                                            recordDay.SceneList.Add(scene);
                                        }
                                        reader.Close();
                                        // Sorting in reverse puts the greatest scene name first;
                                        // for example, "b" comes before "a".
                                        recordDay.SceneList.Sort(new DescendingComparer());
                                        recordDay.ScenesReceived = true;
                                    }
                                }
                            }
                        }
                        else {
                            this.WebClient.LogInfo("Recording.WorkRequestScenesOfDay = " + response.StatusDescription);
                        }
                        response.Close();
                    }
                }
                finally {
                    lock (this) {
                        // Reset before the event is raised, so a handler may call
                        // RequestScenesOfDay or RefreshScenesOfDay again straight away.
                        recordDay.ScenesReceiving = false;
                    }
                    if (SceneListReceivedEvent != null) {
                        SceneListReceivedEvent(this, new SceneListReceivedEventArgs(recordDay));
                    }
                }
            }
            catch (Exception e) {
                LogError.Instance.Writeln(e);
            }
        }

        public List<RecordDay> DayList {
            get {
                return daysList;
            }
            private set {
                daysList = value;
            }
        }

        /// <summary>
        /// One recording day, as sent by the server, with its scene names, which are filled in
        /// lazily. ScenesReceiving and ScenesReceived are meant to be changed only under the owning
        /// Recording's lock.
        /// </summary>
        public class RecordDay {

            private bool scenesReceived;
            private List<String> sceneList;
            /// <summary>
            /// Raw line from the server; FindRecordDay expects it in yyyyMMdd form.
            /// </summary>
            private String day;
            private bool scenesReceiving;

            public RecordDay(String Day) {
                this.Day = Day;
                ScenesReceived = false;
                SceneList = new List<String>();
            }

            public bool ScenesReceived {
                get {
                    return scenesReceived;
                }
                set {
                    scenesReceived = value;
                }
            }
            public List<String> SceneList {
                get {
                    return sceneList;
                }
                set {
                    sceneList = value;
                }
            }
            public String Day {
                get {
                    return day;
                }
                set {
                    day = value;
                }
            }
            public bool ScenesReceiving {
                get {
                    return scenesReceiving;
                }
                set {
                    scenesReceiving = value;
                }
            }

        }

        /// <summary>
        /// Carries the day whose scene download just ended, so one handler can serve many days.
        /// </summary>
        public class SceneListReceivedEventArgs : EventArgs {
            private RecordDay recordDay;

            public SceneListReceivedEventArgs(RecordDay RecordDay) {
                this.RecordDay = RecordDay;
            }
            public RecordDay RecordDay {
                get {
                    return recordDay;
                }
                set {
                    recordDay = value;
                }
            }
        }

        /// <summary>
        /// Swaps the arguments of the culture-aware String.Compare to sort in descending order:
        /// Compare("a", "b") returns Compare("b", "a"), which is positive, so "b" sorts first.
        /// </summary>
        public class DescendingComparer : IComparer<String> {
            public int Compare(String s1, String s2) {
                return String.Compare(s2, s1);
            }
        }

    }

}

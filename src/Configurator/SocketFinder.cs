/*
 * Probes a list of candidate sockets in parallel on the thread pool and returns the first one a
 * SocketConnector reports as available. FindFirstConnectedSocket queues one SocketReachable work
 * item per entry and raises a shared pending counter before each one; every work item lowers it
 * when it finishes. The first successful probe publishes its Id with a compare-exchange from 0, so
 * later successes cannot replace it. The caller polls every 100 ms until an Id is published or no
 * probes are pending. Probes that start after a winner exists skip the connection attempt.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace Mivatix.Slingshot.Configurator
{
    internal class SocketFinder
    {
        /// <summary>
        /// Milliseconds the waiting loop sleeps between checks of the shared state.
        /// </summary>
        private const int SleepBetweenLooping = 100;
        /// <summary>
        /// Number of queued probes that have not finished; changed only through Interlocked.
        /// </summary>
        private int _threadCounter;
        /// <summary>
        /// Id of the first socket found available; 0 means none yet, so an entry with Id 0 can
        /// never become the result.
        /// </summary>
        private int _connectableSocketId;

        public SocketInfo FindFirstConnectedSocket(List<SocketInfo> socketList)
        {
            var mName = "[" + MethodBase.GetCurrentMethod().Name + "]: ";
            SocketInfo foundFirstSocket = null;
            foreach (var socketInfo in socketList)
            {
                // The counter is raised before queueing so the wait loop below cannot see zero
                // pending before this probe has even started.
                Interlocked.Increment(ref _threadCounter);
                ThreadPool.QueueUserWorkItem(SocketReachable, socketInfo);

                SlingshotManager.LogResponse(mName + "Checking connection to socket " + socketInfo.Ip + ":" +
                                             socketInfo.Port + " with ID " + socketInfo.Id);
            }

            // The loop ends either through the break below, once a winner is matched, or when
            // every probe has finished without publishing an Id.
            while (_threadCounter > 0 || _connectableSocketId != 0)
            {
                if (_connectableSocketId == 0)
                {
                    Thread.Sleep(SleepBetweenLooping);
                }
                else
                {
                    // If several entries share the winning Id, the last one in list order is kept,
                    // because each match overwrites foundFirstSocket.
                    foreach (var socketInfo in socketList.Where(sock => sock.Id == _connectableSocketId))
                    {
                        SlingshotManager.LogResponse(mName + "Configurator can use socket " + socketInfo.Ip + ":" +
                                                     socketInfo.Port + " with Id " + socketInfo.Id);
                        foundFirstSocket = socketInfo;
                    }

                    if (foundFirstSocket != null)
                    {
                        SlingshotManager.LogResponse(mName + "Got info about socket available for communication!");
                        break;
                    }
                }
            }

            SlingshotManager.LogResponse(mName + "Returning " +
                                         (foundFirstSocket == null ? "null" : "valid") + " returnSocket");
            return foundFirstSocket;
        }

        /// <summary>
        /// Thread-pool callback run once per queued entry; every branch lowers the pending counter
        /// exactly once.
        /// </summary>
        private void SocketReachable(object socketObject)
        {
            var mName = "[" + MethodBase.GetCurrentMethod().Name + "]: ";
            var foundSocket = (SocketInfo) socketObject;
            // This is a cheap early exit; a winner can still appear while this probe is
            // connecting, and the compare-exchange below handles that race.
            if (_connectableSocketId > 0)
            {
                Interlocked.Decrement(ref _threadCounter);
                SlingshotManager.LogResponse(mName + "Socket " + foundSocket.Ip + ":" + foundSocket.Port +
                                             " with Id " + foundSocket.Id +
                                             " detected that there is already a socket connected");
            }
            else
            {
                SlingshotManager.LogResponse(mName + "Attempt to connect socket " + foundSocket.Ip + ":" +
                                             foundSocket.Port + " with Id " + foundSocket.Id);
                var socketConnector = new SocketConnector();
                if (!socketConnector.SocketAvailable(foundSocket))
                {
                    Interlocked.Decrement(ref _threadCounter);
                    SlingshotManager.LogResponse(mName + "Socket " + foundSocket.Ip + ":" + foundSocket.Port +
                                                 " with Id " + foundSocket.Id + " is NOT available");
                }
                else
                {
                    // Stores this Id only if no winner exists yet; a nonzero return means another
                    // probe got there first, and that probe's Id is logged.
                    if (Interlocked.CompareExchange(ref _connectableSocketId, foundSocket.Id, 0) != 0)
                        SlingshotManager.LogResponse(mName + "Connectable socket ID is " +
                                                     _connectableSocketId.ToString(CultureInfo.InvariantCulture));
                    else
                    {
                        SlingshotManager.LogResponse(mName + "Socket " + foundSocket.Ip + ":" + foundSocket.Port +
                                                     " with Id " + foundSocket.Id + " is available");
                    }
                    // The counter is lowered after the Id is published, so the wait loop cannot
                    // see zero pending while a success is still unrecorded.
                    Interlocked.Decrement(ref _threadCounter);
                }
            }
        }
    }
}

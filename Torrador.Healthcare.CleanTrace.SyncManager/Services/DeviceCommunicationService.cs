/*
 * Wraps each device operation in Task.Run so callers can await it, and routes the work to one of
 * three singleton services. Platform model "NG3" goes to the NG3 service. Any other model goes to
 * the Bluetooth or USB state machine, chosen by the sync mode in DeviceSession. State machine work
 * is driven by firing a trigger and then reading the service's responseMessage. Shared state lives
 * in the DeviceSession singleton: the sample plan list, the session workflow ID and the upload
 * status text.
 */
using Torrador.Healthcare.CleanTrace.SyncManager.Business;
using Torrador.Healthcare.CleanTrace.SyncManager.Enum;
using Torrador.Healthcare.CleanTrace.SyncManager.Interfaces;
using Torrador.Healthcare.CleanTrace.SyncManager.Model;
using Torrador.Healthcare.CleanTrace.SyncManager.Model.Json;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading.Tasks;
using SyncMode = Torrador.Healthcare.Spark.Common.SyncMode;

namespace Torrador.Healthcare.CleanTrace.SyncManager.Services
{
    /// <summary>
    /// Class that performs the different device related communications function in tandem with the particular device interface
    /// </summary>
    public class DeviceCommunicationService : IDeviceCommunicationService
    {
        /// <summary>
        /// Used only by GetLevelOnePlant; each instance of this service holds its own copy.
        /// </summary>
        RerieveLuminometerDetails luminometerDetails = new RerieveLuminometerDetails();
        #region Event Handles

        #region Delete Sample Plan Result Button Event collection

        /// <summary>
        /// There is no platform check here, so the delete always goes through the NG3 service, with
        /// the command, index and port passed on unchanged.
        /// </summary>
        public async Task DeleteResultService(string strCommand, int index, SerialPort SP)
        {
            await Task.Run(() =>
            {
                NG3CommunicationService.GetInstance().DeleteSP(strCommand, index, SP);
            });
        }
        #endregion

        #region Collect Sample Plan Result Button Event collection

        /// <summary>
        /// A null list does nothing. For NG3, a plan whose ActualResultNum is exactly the string
        /// "0" is not collected and gets a status message instead; each such plan overwrites the
        /// previous message, so only the last one remains.
        /// </summary>
        public async Task CollectSamplePlanResult(List<SamplePlan> SamplePlans)
        {
            await Task.Run(() =>
            {
                if (SamplePlans != null)
                {
                    foreach (var item in SamplePlans)
                    {
                        if (DeviceSession.GetInstance().VersionInformation.PlatformModelNo == "NG3")
                        {
                            if (item.ActualResultNum != "0")
                            {
                                SamplePlan sp = NG3CommunicationService.GetInstance().CollectSPResult(item);
                                // Only the upload flag is copied back onto the caller's item, so
                                // the caller's list shows which plans were uploaded.
                                item.IsUploaded = sp.IsUploaded;
                            }
                            else
                            {
                                DeviceSession.GetInstance().ResultDataList.SPUploadStatus = "No Test Point found in Sample Plan: " + item.SamplePlanName;
                            }
                        }
                        else
                        {
                            if (DeviceSession.GetInstance().syncMode == SyncMode.Bluetooth)
                            {
                                BluetoothCommunicationService state = BluetoothCommunicationService.GetInstance();
                                // The plan ID is stored on the service before the trigger fires,
                                // one plan per transition; the USB branch follows the same order.
                                state.SetManualSamplePlanSyncId(item.SamplePlanID);
                                state.TransitionCommunicationStateMachine(Triggers.SyncSamplePlanResult);
                            }
                            else
                            {
                                USBCommunicationService state = USBCommunicationService.GetInstance();
                                state.SetManualSamplePlanSyncId(item.SamplePlanID);
                                state.TransitionCommunicationStateMachine(Triggers.SyncSamplePlanResult);
                            }
                        }
                    }
                }
            });
        }
        #endregion

        #region Device Register Button Event collection

        /// <summary>
        /// While registering, the device session borrows the user session's workflow ID. If the
        /// reply's destination differs from the user ID, the device adopts that destination;
        /// otherwise its earlier ID is restored. Example: device "A", user "U". A reply to "D"
        /// leaves the device on "D", and a reply to "U" puts it back on "A".
        /// </summary>
        public async Task<MessageDetail> RegisterDeviceService()
        {
            var deviceWorkFlowId = DeviceSession.GetInstance().SessionWorkflowID;
            // This swap runs on the caller's thread before the WebServiceClass is built, so the
            // client is constructed from the session while it holds the user's ID.
            DeviceSession.GetInstance().SessionWorkflowID = UserSession.GetInstance().SessionWorkflowID;
            var RegDevice = new WebServiceClass(DeviceSession.GetInstance());
            MessageDetail msg = new MessageDetail();
            return await Task.Run(() =>
            {
                msg = RegDevice.RegisterDevice();
                if (msg.Destination != UserSession.GetInstance().SessionWorkflowID)
                {
                    DeviceSession.GetInstance().SessionWorkflowID = msg.Destination;
                }
                else
                {
                    DeviceSession.GetInstance().SessionWorkflowID = deviceWorkFlowId;
                }
                return msg;

            });
        }
        #endregion

        #region Retrieve Result Summary Button Event collection

        public async Task<List<SamplePlan>> GetSamplePlanResultSummary()
        {
            var samplePlan = new List<SamplePlan>();
            return await Task.Run(() =>
            {
                if (DeviceSession.GetInstance().VersionInformation.PlatformModelNo == "NG3")
                {
                    samplePlan = NG3CommunicationService.GetInstance().CollectResultSummary();
                }
                else
                {
                    IMessage message = null;
                    if (DeviceSession.GetInstance().syncMode == SyncMode.Bluetooth)
                    {
                        BluetoothCommunicationService state = BluetoothCommunicationService.GetInstance();
                        state.TransitionCommunicationStateMachine(Triggers.GetResultSummary);
                        // The response is read straight after the transition returns, so it
                        // reflects whatever the state machine stored during that call.
                        message = state.responseMessage;
                    }
                    else
                    {
                        USBCommunicationService state = USBCommunicationService.GetInstance();
                        state.TransitionCommunicationStateMachine(Triggers.GetResultSummary);
                        message = state.responseMessage;
                    }

                    // If no summary comes back, the list stays empty and is still stored in the
                    // session below.
                    ResultSummaryMessage resultSummary = message.resultSummaryInfo();
                    if (resultSummary != null)
                    {
                        foreach (var resultSet in resultSummary.ResultsSet)
                        {
                            // Only the first result set seen for each plan ID creates a
                            // SamplePlan; later sets with the same ID are skipped here because
                            // they were already gathered by FindAll. Example: sets (5, 3
                            // measurements), (5, 2), (7, 4) give plan 5 with ResultSet 2 and
                            // ActualResultNum "5", and plan 7 with ResultSet 1 and "4".
                            if (samplePlan.Exists(x => x.SamplePlanID == resultSet.SPId) == false)
                            {
                                var results = resultSummary.ResultsSet.FindAll(x => x.SPId == resultSet.SPId);
                                if (results != null)
                                {
                                    SamplePlan sp = new SamplePlan();
                                    sp.SamplePlanID = resultSet.SPId;
                                    sp.ResultSet = results.Count;
                                    // The name is taken from the first SPResults entry with the
                                    // same plan ID.
                                    sp.SamplePlanName = resultSummary.SPResults.Find(x => x.SPId == resultSet.SPId).SPName;
                                    foreach (var item in results)
                                    {
                                        int cnt = 0;
                                        // If the current text does not parse as an integer, the
                                        // count replaces it; otherwise it is added. The text
                                        // therefore ends up holding the total measurement count
                                        // for the plan.
                                        if (Int32.TryParse(sp.ActualResultNum, out cnt))
                                        {
                                            cnt += item.MeasurementCount;
                                        }
                                        else
                                        {
                                            cnt = item.MeasurementCount;
                                        }
                                        sp.ActualResultNum = cnt.ToString();
                                    }
                                    samplePlan.Add(sp);
                                }
                            }

                        }
                    }
                }
                // The session's plan list is replaced on both branches, NG3 included, so later
                // calls see only this summary.
                DeviceSession.GetInstance().SamplePlans = samplePlan;
                return samplePlan;
            });
        }
        #endregion

        #region Send Sample Plan Button Event collection

        /// <summary>
        /// NG3 devices get the plan through the NG3 service, and the return ends the lambda there.
        /// Other models fire SendApplicationData on the transport chosen by sync mode.
        /// </summary>
        public async Task SendSamplePlan()
        {
            await Task.Run(() =>
            {
                if (DeviceSession.GetInstance().VersionInformation.PlatformModelNo == "NG3")
                {
                    NG3CommunicationService.GetInstance().SendSamplePlanToDevice();
                    return;
                }
                else
                {
                    if (DeviceSession.GetInstance().syncMode == SyncMode.Bluetooth)
                    {
                        BluetoothCommunicationService state = BluetoothCommunicationService.GetInstance();
                        state.TransitionCommunicationStateMachine(Triggers.SendApplicationData);
                    }
                    else
                    {
                        USBCommunicationService state = USBCommunicationService.GetInstance();
                        state.TransitionCommunicationStateMachine(Triggers.SendApplicationData);
                    }
                }
            });
        }
        #endregion

        #region  GetDeviceDetail

        /// <summary>
        /// The version query always uses the NG3 service and returns its list of strings unchanged.
        /// </summary>
        public async Task<List<string>> GetDeviceDetail(string strCommand, int index, SerialPort SP)
        {

            return await Task.Run(() =>
            {
                return NG3CommunicationService.GetInstance().GetVersion(strCommand, index, SP);
            });
        }

        /// <summary>
        /// The lookup is delegated to the luminometerDetails field and only moved off the calling
        /// thread.
        /// </summary>
        public async Task<string> GetLevelOnePlant()
        {
            return await Task.Run(() =>
            {
                return luminometerDetails.GetLevelOnePlant();

            });
        }
        #endregion

        #endregion
    }
}

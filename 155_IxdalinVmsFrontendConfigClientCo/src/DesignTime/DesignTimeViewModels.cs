/*
 * Builds view models for the configuration client's editors and dialogs, filled from fixed sample
 * models so that each screen has content without a live connection. Every public static property
 * builds a new instance on each read. Some properties reuse others: TrsRoot combines SubjectGroups
 * with TrsVideoAssignmentViewModel, and GlobalChapPasswordEditorViewModel takes a fresh
 * PasswordEditorViewModel. The view models' collaborators are either passed as null or replaced by
 * private nested classes, some of whose methods throw NotImplementedException. The samples
 * therefore carry only the state set while building them, and any action that reaches a throwing
 * method fails. The refresh sample drives its event source through a fixed sequence after the view
 * model exists.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Drawing;
using System.Threading.Tasks;
using Ixdalin.Frontend.Framework.Wpf.Controls;
using Ixdalin.Utilities;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.AddEditDialog;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Refresh;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Validator;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Models.AddEditDialog;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Models.GlobalChapPassword;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Models.LogicalTree;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Models.NetworkAdapter;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Models.TrsDevice;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Models.UserManagement;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Wpf.Devices.AddEdit;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Wpf.Devices.GlobalChapPassword;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Wpf.Devices.LprDevice;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Wpf.Devices.NetworkAdapter;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Wpf.Devices.Refresh;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Wpf.Devices.SubjectGroup;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Wpf.Devices.TrsDevice;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Wpf.Menu.LicenseManager;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Wpf.Tasks;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Wpf.UserManagement;
using Ixdalin.Vms.Frontend.ConfigClient.UiStrings;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.Common.Licensing;
using LprDeviceModel = Ixdalin.Vms.Frontend.ConfigClient.Common.If.Models.LprDevice.LprDeviceModel;

namespace Ixdalin.Vms.Frontend.ConfigClient.Common.Wpf.DesignTime
{
    /// <summary>
    /// Static holder of sample view models. It keeps no state besides the message text in the
    /// license region, so reads are independent of each other and of their order.
    /// </summary>
    public static class DesignTimeViewModels
    {
        /// <summary>
        /// Add/edit dialog caught mid-connection after a failure: the authentication section
        /// reports progress 50, and the message holds the address formatted into the connect-failed
        /// resource text.
        /// </summary>
        public static AddEditViewModel AddEditViewModel
        {
            get
            {
                // The message below reads envMock.Connection.NetworkAddress, so Connection has to
                // be assigned here; a null Connection would throw when the message is formatted.
                var envMock = new AddEditModel
                {
                    Connection = new NetworkAddressPortModel
                    {
                        NetworkAddress = "10.1.1.1",
                        PortNumber = 8442
                    },

                    Authentication = new AuthenticationModel
                    {
                        UserName = "service",
                        Password = "xyz"
                    }
                };

                // The second argument is null and a new Mediator is passed. Authentication = {
                // ConnectProgress = 50 } is a nested object initializer: it sets ConnectProgress
                // on the Authentication object the view model already holds after its constructor
                // has run, rather than replacing that object, and it would throw
                // NullReferenceException if that property were null.
                return new AddEditViewModel(envMock, null, new Mediator())
                {
                    Authentication = { ConnectProgress = 50 },
                    Message = string.Format(CommonWpf.ConnectFailed, envMock.Connection.NetworkAddress),
                    Category = CommonInfoCategory.Failure
                };
            }
        }

        /// <summary>
        /// Device editor whose video assignment lists two cameras, shown against a logical tree of
        /// three cameras under one root node.
        /// </summary>
        public static TrsEditorViewModel TrsEditorViewModel
        {
            get
            {
                // New identifiers are drawn on each read. Within one read, each id is given both
                // to a video-source camera and to the matching tree camera, so the two carry equal
                // Id values; cam3Id appears only in the tree.
                var cam1Id = Guid.NewGuid();
                var cam2Id = Guid.NewGuid();
                var cam3Id = Guid.NewGuid();

                var device = new TrsEditorModel
                {
                    Connection = new NetworkAddressPortModel
                    {
                        NetworkAddress = "10.1.1.1",
                        PortNumber = 8442
                    },

                    Authentication = new AuthenticationModel
                    {
                        UserName = "service",
                        Password = "xyz"
                    }
                };

                // The first source selects stream 1, and its camera is given only one stream,
                // numbered 1 (below), so the selection matches that single entry.
                var source1El = new TrsVideoSourceModel
                {
                    Camera = new If.Models.Cameras.CameraModel
                    {
                        DisplayName = $"Camera 1 (203.0.113.10)",
                        NetworkAddress = "10.2.3.1",
                        CameraType = "Dinion IP",
                        Id = cam1Id
                    },

                    StreamNumber = 1
                };

                // The second source selects stream 2. Its camera receives streams 1 and 2 below,
                // so StreamNumber 2 matches the second added entry, the one with codec HD2.
                var source2El = new TrsVideoSourceModel
                {
                    Camera = new If.Models.Cameras.CameraModel
                    {
                        DisplayName = $"Camera 2 (203.0.113.10)",
                        NetworkAddress = "203.0.113.2",
                        CameraType = "Dinion IP",
                        Id = cam2Id
                    },

                    StreamNumber = 2
                };

                // Streams is added to rather than assigned, so the camera model has to supply a
                // non-null collection itself; the initializer above does not set it.
                source1El.Camera.Streams.Add(new If.Models.Cameras.CameraStreamModel
                {
                    StreamNumber = 1,
                    Codec = "Some codec"
                });

                source2El.Camera.Streams.Add(new If.Models.Cameras.CameraStreamModel
                {
                    StreamNumber = 1,
                    Codec = "HD1"
                });

                source2El.Camera.Streams.Add(new If.Models.Cameras.CameraStreamModel
                {
                    StreamNumber = 2,
                    Codec = "HD2"
                });

                // VideoAssignment is created here before the two sources are appended, in the
                // order source 1 then source 2.
                device.VideoAssignment = new TrsVideoAssignmentModel();
                device.VideoAssignment.VideoSources.Add(source1El);
                device.VideoAssignment.VideoSources.Add(source2El);

                // The tree has one root structure node with three camera children. Cameras 1 and 2
                // are flagged IsAssigned and match the two sources by Id, while camera 3 is
                // unflagged and has no source. Empty child arrays make the cameras leaves. The
                // trailing argument is null.
                return new TrsEditorViewModel(device, new LogicalTreeModel
                {
                    RootNodes = new[]
                    {
                        new LogicalTreeNodeModel
                        {
                            LinkedObject = new StructureNodeModel { DisplayName = "Root" }, Children = new LogicalTreeNodeModel[]
                            {
                                new LogicalTreeNodeModel
                                {
                                    LinkedObject = new If.Models.Cameras.CameraModel
                                    {
                                        DisplayName = "Camera 1",
                                        NetworkAddress = "10.2.3.1",
                                        Id = cam1Id,
                                        IsAssigned = true,
                                    },
                                    Children = new LogicalTreeNodeModel[0]
                                },

                                new LogicalTreeNodeModel
                                {
                                    LinkedObject = new If.Models.Cameras.CameraModel
                                    {
                                        DisplayName = "Camera 2",
                                        NetworkAddress = "203.0.113.2",
                                        Id = cam2Id,
                                        IsAssigned = true,
                                    },
                                    Children = new LogicalTreeNodeModel[0]
                                },

                                new LogicalTreeNodeModel
                                {
                                    LinkedObject = new If.Models.Cameras.CameraModel
                                    {
                                        DisplayName = "Camera 3",
                                        NetworkAddress = "203.0.113.3",
                                        Id = cam3Id,
                                    },
                                    Children = new LogicalTreeNodeModel[0]
                                },
                            }
                        }
                    }
                }, null)
                {
                    // Nested initializer on the existing Connection sub-view model; it turns focus
                    // off for this sample, whereas the add dialogs below turn it on.
                    Connection = { IsFocused = false }
                };
            }
        }

        /// <summary>
        /// Same camera and tree data as TrsEditorViewModel, but built on a bare
        /// TrsVideoAssignmentModel with no connection or credentials, and the tree cameras also
        /// carry LogicalNumber values.
        /// </summary>
        public static TrsVideoAssignmentViewModel TrsVideoAssignmentViewModel
        {
            get
            {
                // New ids on each read, shared between source and tree entries as in the editor
                // sample.
                var cam1Id = Guid.NewGuid();
                var cam2Id = Guid.NewGuid();
                var cam3Id = Guid.NewGuid();

                var device = new TrsVideoAssignmentModel();

                var source1El = new TrsVideoSourceModel
                {
                    Camera = new If.Models.Cameras.CameraModel
                    {
                        DisplayName = $"Camera 1 (203.0.113.10)",
                        NetworkAddress = "10.2.3.1",
                        CameraType = "Dinion IP",
                        Id = cam1Id
                    },

                    StreamNumber = 1
                };

                var source2El = new TrsVideoSourceModel
                {
                    Camera = new If.Models.Cameras.CameraModel
                    {
                        DisplayName = $"Camera 2 (203.0.113.10)",
                        NetworkAddress = "203.0.113.2",
                        CameraType = "Dinion IP",
                        Id = cam2Id
                    },

                    StreamNumber = 2
                };

                source1El.Camera.Streams.Add(new If.Models.Cameras.CameraStreamModel
                {
                    StreamNumber = 1,
                    Codec = "Some codec"
                });

                source2El.Camera.Streams.Add(new If.Models.Cameras.CameraStreamModel
                {
                    StreamNumber = 1,
                    Codec = "HD1"
                });

                source2El.Camera.Streams.Add(new If.Models.Cameras.CameraStreamModel
                {
                    StreamNumber = 2,
                    Codec = "HD2"
                });

                // Sources are appended straight to the assignment model's own collection: camera
                // 1, then camera 2.
                device.VideoSources.Add(source1El);
                device.VideoSources.Add(source2El);

                return new TrsVideoAssignmentViewModel(device, new LogicalTreeModel
                {
                    RootNodes = new[]
                    {
                        new LogicalTreeNodeModel
                        {
                            LinkedObject = new StructureNodeModel { DisplayName = "Root" }, Children = new LogicalTreeNodeModel[]
                            {
                                new LogicalTreeNodeModel
                                {
                                    // LogicalNumber is set on each tree camera, 1, 2 and 3 in tree
                                    // order; the editor sample leaves it unset.
                                    LinkedObject = new If.Models.Cameras.CameraModel
                                    {
                                        DisplayName = "Camera 1",
                                        NetworkAddress = "10.2.3.1",
                                        Id = cam1Id,
                                        IsAssigned = true,
                                        LogicalNumber = 1
                                    },
                                    Children = new LogicalTreeNodeModel[0]
                                },

                                new LogicalTreeNodeModel
                                {
                                    LinkedObject = new If.Models.Cameras.CameraModel
                                    {
                                        DisplayName = "Camera 2",
                                        NetworkAddress = "203.0.113.2",
                                        Id = cam2Id,
                                        IsAssigned = true,
                                        LogicalNumber = 2
                                    },
                                    Children = new LogicalTreeNodeModel[0]
                                },

                                new LogicalTreeNodeModel
                                {
                                    LinkedObject = new If.Models.Cameras.CameraModel
                                    {
                                        DisplayName = "Camera 3",
                                        NetworkAddress = "203.0.113.3",
                                        Id = cam3Id,
                                        LogicalNumber = 3
                                    },
                                    Children = new LogicalTreeNodeModel[0]
                                },
                            }
                        }
                    }
                }, null);
            }
        }

        /// <summary>
        /// Add dialog for the device kind that takes only an endpoint and no credentials. It shows
        /// the connect-failed state with the connection field focused.
        /// </summary>
        public static AddEditCoreTrsViewModel AddTrsViewModel
        {
            get
            {
                var envMock = new AddEditTrsModel
                {
                    Connection = new NetworkAddressPortModel
                    {
                        NetworkAddress = "172.30.11.156",
                        PortNumber = 8444
                    }
                };

                // Message is formatted from envMock.Connection.NetworkAddress, read from the same
                // model that is passed as the first argument; the second argument is null.
                return new AddEditCoreTrsViewModel(envMock, null, new Mediator())
                {
                    Connection = { IsFocused = true },
                    Message = string.Format(CommonWpf.ConnectFailed, envMock.Connection.NetworkAddress),
                    Category = CommonInfoCategory.Failure
                };
            }
        }

        /// <summary>
        /// Add/edit dialog over an LPR device model with endpoint and credentials; both trailing
        /// collaborators are null.
        /// </summary>
        public static AddEditLprViewModel AddEditLprViewModel
        {
            get
            {
                var viewModel = new AddEditLprViewModel(new LprDeviceModel
                {
                    Connection = new NetworkAddressPortModel
                    {
                        NetworkAddress = "203.0.113.1",
                        PortNumber = 31000
                    },

                    Authentication = new AuthenticationModel
                    {
                        UserName = "service",
                        Password = "xyz"
                    }
                }, null, null);

                // Focus is set after construction through the Connection sub-view model, which the
                // constructor must have created; a null Connection here would throw.
                viewModel.Connection.IsFocused = true;

                return viewModel;
            }
        }

        /// <summary>
        /// Editor for an existing device. Besides endpoint and credentials, its model carries
        /// device information: a type string, a numeric serial number and a firmware string.
        /// </summary>
        public static LprEditorViewModel LprEditorViewModel
        {
            get
            {
                var viewModel = new LprEditorViewModel(new LprDeviceModel
                {
                    Connection = new NetworkAddressPortModel
                    {
                        NetworkAddress = "203.0.113.1",
                        PortNumber = 31000,
                    },

                    Authentication = new AuthenticationModel
                    {
                        UserName = "service",
                        Password = "xyz"
                    },

                    DeviceInfo = new If.Models.LprDevice.LprDeviceInfoModel
                    {
                        DeviceType = "LPR",
                        SerialNumber = 123567823,
                        FirmwareVersion = "R2D2 ver.3.5"
                    }
                }, null);

                viewModel.Connection.IsFocused = true;

                return viewModel;
            }
        }

        /// <summary>
        /// Standalone credentials section at progress 50, with both collaborators null.
        /// </summary>
        public static AuthenticationViewModel Authentication
        {
            get
            {
                var envMock = new AuthenticationModel
                {
                    UserName = "service",
                    Password = "xyz"
                };

                return new AuthenticationViewModel(envMock, null, null)
                {
                    ConnectProgress = 50
                };
            }
        }

        /// <summary>
        /// Standalone endpoint section with focus set, with both collaborators null.
        /// </summary>
        public static NetworkAddressPortViewModel Connection
        {
            get
            {
                var envMock = new NetworkAddressPortModel
                {
                    NetworkAddress = "172.30.11.156",
                    PortNumber = 8442
                };

                return new NetworkAddressPortViewModel(envMock, null, null)
                {
                    IsFocused = true
                };
            }
        }

        /// <summary>
        /// Main subject-group list with three group rows, each with its own display color; only the
        /// first is flagged as the default group.
        /// </summary>
        public static SubjectGroupMainViewModel SubjectGroups
        {
            get
            {
                // Rows are added to the main view model's existing SubjectGroups collection after
                // construction, in the order Group1, Group2, Group3.
                var viewModel = new SubjectGroupMainViewModel();

                // Each row receives the parent's RetrieveSubjectGroups method as a delegate, so a
                // row can call back into this main view model; the two middle arguments are null.
                viewModel.SubjectGroups.Add(new SubjectGroupViewModel(new If.Models.SubjectGroup.SubjectGroupModel
                {
                    IsDefaultGroup = true,
                    DisplayColor = Color.Gray,
                    DisplayName = "Group1",
                    SubjectGroupId = new Guid(),
                    Title = " Default Subject Group1"
                },
                    null,
                    null,
                    viewModel.RetrieveSubjectGroups));

                viewModel.SubjectGroups.Add(new SubjectGroupViewModel(new If.Models.SubjectGroup.SubjectGroupModel
                {
                        IsDefaultGroup = false,
                        DisplayColor = Color.Crimson,
                        DisplayName = "Group2",
                        SubjectGroupId = new Guid(),
                        Title = " Unnamed Subject Group"
                    },
                    null,
                    null,
                    viewModel.RetrieveSubjectGroups));

                viewModel.SubjectGroups.Add(new SubjectGroupViewModel(new If.Models.SubjectGroup.SubjectGroupModel
                {
                        IsDefaultGroup = false,
                        DisplayColor = Color.Green,
                        DisplayName = "Group3",
                        SubjectGroupId = new Guid(),
                        Title = " Name Subject Group"
                    },
                    null,
                    null,
                    viewModel.RetrieveSubjectGroups));

                return viewModel;
            }
        }

        /// <summary>
        /// Combines two other samples. Because SubjectGroups and TrsVideoAssignmentViewModel are
        /// getters, each read of TrsRoot builds new child instances with new camera ids.
        /// </summary>
        public static TrsRootViewModel TrsRoot
        {
            get
            {
                return new TrsRootViewModel
                {
                    PersonGroups = SubjectGroups,
                    VideoAssignment = TrsVideoAssignmentViewModel
                };
            }
        }

        /// <summary>
        /// Tasks page over an empty page model, second argument null, built anew on each read.
        /// </summary>
        public static TasksConfigPageViewModel TasksConfigPage => new TasksConfigPageViewModel(new If.Models.Tasks.TasksConfigPageModel(), null);

        /// <summary>
        /// Refresh dialog shown after a finished scan: the stub announces a count of 2, reports two
        /// devices that can be updated, then reports completion with true.
        /// </summary>
        public static RefreshDevicesViewModel RefreshDevices
        {
            get
            {
                // The stub is kept in a local so that its Raise helpers can still be called after
                // it is handed to the view model.
                var capabilitiesManager = new CapabilitiesUpdaterStub();
                var viewModel = new RefreshDevicesViewModel(capabilitiesManager, new ClipboardManager());

                // The events are raised only after the view model constructor has run. The stub
                // uses ?.Invoke, so raising earlier, or with no subscriber, does nothing and the
                // list stays empty. Traced: started(2), then two DeviceDetected calls, then
                // finished(true); the announced count of 2 equals the number of reported devices.
                capabilitiesManager.RaiseDeviceDetectionStarted(2);
                capabilitiesManager.RaiseDeviceDetected(new DeviceModel("Camera 1", "DINION IP 5000", "203.0.113.34"), true);
                capabilitiesManager.RaiseDeviceDetected(new DeviceModel("Decoder 214", "Videojet Decoder 7000", "203.0.113.51"), true);
                capabilitiesManager.RaiseDeviceDetectionFinished(true);
                return viewModel;
            }
        }

        /// <summary>
        /// LDAP group-order editor backed by the provider defined below; second argument null.
        /// </summary>
        public static LdapUserGroupOrderViewModel LdapUserGroupOrder => new LdapUserGroupOrderViewModel(new LdapUserGroupOrderModelProviderDesigner(), null);

        /// <summary>
        /// Network adapter editor with two adapters and the first one selected, shown in an error
        /// state with the connect-failed message.
        /// </summary>
        public static NetworkAdapterEditorViewModel NetworkAdapterEditorViewModel
        {
            get
            {
                var networkAdapter1 = new NetworkAdapterModel
                {
                    LocalHostIPv4Address = "127.0.0.1",
                    AdapterId = "Adapter 101",
                    NetworkAdapterName = "Internal Network Adapter",
                    AdapterType = "Wi-Fi",
                };

                var networkAdapter2 = new NetworkAdapterModel
                {
                    LocalHostIPv4Address = "127.0.0.2",
                    AdapterId = "Adapter 102",
                    NetworkAdapterName = "External Network Adapter",
                    AdapterType = "Ethernet",
                };

                // NetworkAdapters = { ... } is a collection initializer: it calls Add on the
                // collection the editor model already holds, so that collection must be non-null.
                var viewModel = new NetworkAdapterEditorViewModel(new NetworkAdapterEditorModel()
                {
                    NetworkAdapters =
                    {
                        networkAdapter1,
                        networkAdapter2,
                    },
                }, null);
                // Indexes entry 0 of AvailableNetworkAdapters, which needs the view model to have
                // filled that list by the end of construction; an empty list would make the index
                // throw.
                viewModel.SelectedNetworkAdapterViewModel = viewModel.AvailableNetworkAdapters[0];
                // Message, Category and HasError are set directly on the view model. Here the
                // placeholder in the resource text is filled with a fixed word rather than an
                // address.
                viewModel.Message = string.Format(CommonWpf.ConnectFailed, "Service");
                viewModel.Category = CommonInfoCategory.Failure;
                viewModel.HasError = true;
                return viewModel;
            }
        }

        /// <summary>
        /// Empty task list, built anew on each read.
        /// </summary>
        public static TaskListViewModel TaskList => new TaskListViewModel();

        /// <summary>
        /// CHAP password editor over five sample device entries, each with a device type value; the
        /// last two share one type.
        /// </summary>
        public static GlobalChapPasswordEditorViewModel GlobalChapPasswordEditorViewModel
        {
            get
            {
                // The collection initializer on DeviceDataModels adds to the list the model
                // already holds, keeping the order given.
                var editorModel = new GlobalChapPasswordEditorModel

                {
                    PasswordModel = new PasswordEditModel() {Password = "TestPassword"},
                    DeviceDataModels =
                    {
                        new DeviceDataModel("VRM", "Primary VRM", "rcpp", "192.168.0.0", "user", "password", ChapPasswordDeviceTypes.PrimaryVrmDevice),
                        new DeviceDataModel("VRM2", "Failover VRM", "rcpp", "192.168.0.1", "user", "password", ChapPasswordDeviceTypes.FailoverVrmDevice),
                        new DeviceDataModel("VSG", "VSG", "rcpp", "192.168.0.200", "user", "password", ChapPasswordDeviceTypes.VsgDevice),
                        new DeviceDataModel("iSCSI1", "Divar 2000", "rcpp", "192.168.0.198", "user", "password", ChapPasswordDeviceTypes.Dinion2000),
                        new DeviceDataModel("iSCSI2", "Divar 3000", "rcpp", "192.168.0.180", "user", "password", ChapPasswordDeviceTypes.Dinion2000)
                    }
                };

                // The editor gets a PassValidator, whose ValidatePassword throws. Its
                // PasswordEditorViewModel is then replaced by a fresh sample from the property
                // below, which has its own PassValidator instance.
                var viewModel = new GlobalChapPasswordEditorViewModel(editorModel, new PassValidator());
                viewModel.PasswordEditorViewModel = PasswordEditorViewModel;
                return viewModel;
            }
        }

        /// <summary>
        /// Password editor prefilled with a sample password. Validation goes through PassValidator,
        /// which throws if called.
        /// </summary>
        public static PasswordEditorViewModel PasswordEditorViewModel
        {
            get
            {
                return new PasswordEditorViewModel(new PasswordEditModel
                {
                    Password = "TestPassword"
                },
                    new PassValidator());
            }
        }

        #region License Manager

        /// <summary>
        /// Message text used by the activation sample below; nothing in this class writes to it.
        /// </summary>
        private static string sentinelMessage = "Connected to new License Manager Service (Sentinel).";

        /// <summary>
        /// Activation dialog wired to the two throwing license classes and a new Mediator, showing
        /// the message above as information. Any action that reaches the service client or the file
        /// dialog helper throws NotImplementedException.
        /// </summary>
        public static LicenseActivationViewModel LicenseActivationViewModel => new LicenseActivationViewModel(new LicensingServiceClientMock(), new FileDialogHelperMock(), new Mediator())
        {
            Message = sentinelMessage,
            Category = CommonInfoCategory.Information
        };

        /// <summary>
        /// License overview with fixed text fields; only the two date fields come from the clock.
        /// </summary>
        public static LicenseManagerViewModel LicenseManagerViewModel
        {
            get
            {
                // ActivationDate is today and SmaExpirationDate is today plus three years, both
                // formatted by ToShortDateString with the current culture. The shown text
                // therefore changes with the day and with the machine's regional settings. Traced:
                // read on 29 February, AddYears lands on 28 February three years later.
                var viewModel = new LicenseManagerViewModel
                {
                    IsLicenseActivated = true,
                    LicenseStatus = "Active",
                    SystemFingerPrint = "*1J9 4L32 JJWN A7KX",
                    ProductFamily = "GARTEVO Professional",
                    SoftwareVersion = "GARTEVO 11.0",
                    LicensedVersion = "11.0.12.0",
                    ActivationDate = DateTime.Now.ToShortDateString(),
                    LicenseExpirationDate = "never expires",
                    SmaExpirationDate = DateTime.Now.AddYears(3).ToShortDateString(),
                    InstallationSite = "Sample Site"
                };
                return viewModel;
            }
        }

        /// <summary>
        /// Implements the license file dialog interface; all three methods throw
        /// NotImplementedException, so the object is only usable as a constructor argument.
        /// </summary>
        private class FileDialogHelperMock : ILicenseFileDialogHelper
        {
            public bool SaveSystemInfoFile(string computerSignature)
            {
                throw new NotImplementedException();
            }

            public bool SaveSystemInfoFile(SystemInformation systemInfo)
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// Returns a tuple of a success flag and text, in the shape the interface requires;
            /// here it throws instead.
            /// </summary>
            public (bool, string) GetActivationKeyFromFile()
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Licensing service client whose six methods all throw synchronously. Because they are not
        /// async, callers get the exception at the call itself rather than as a faulted Task.
        /// </summary>
        private class LicensingServiceClientMock : ILicensingServiceClient
        {
            public Task<LicenseLockCodeResult> GetLicenseLockCodeAsync()
            {
                throw new NotImplementedException();
            }

            public Task<InstallLicenseResult> InstallLicenseAsync(string licenseData)
            {
                throw new NotImplementedException();
            }

            public Task<ConciseLicenseStatusResult> GetConciseLicenseStatusAsync()
            {
                throw new NotImplementedException();
            }

            public Task<SmaStatusResult> GetSmaStatusAsync()
            {
                throw new NotImplementedException();
            }

            public Task<SystemInformationResult> GetSystemInformationAsync()
            {
                throw new NotImplementedException();
            }

            public Task<LicenseDataSource> GetLicenseDataSourceAsync()
            {
                throw new NotImplementedException();
            }
        }

        #endregion License Manager

        #region AddMonitorGroup

        /// <summary>
        /// Add-monitor-group dialog over the provider defined below, built anew on each read.
        /// </summary>
        public static AddMonitorGroupViewModel AddMonitorGroupViewModel => new AddMonitorGroupViewModel(new AddMonitorModelProviderMock());

        /// <summary>
        /// Provider with fixed counts: MaxAmgCount 5 and NumberOfAnalogMonitorGroups 2. Every name
        /// is reported unique and creation does nothing, so the dialog can run without side
        /// effects.
        /// </summary>
        private class AddMonitorModelProviderMock : IAmgModelProvider
        {
            public int MaxAmgCount => 5;

            public int NumberOfAnalogMonitorGroups => 2;

            /// <summary>
            /// Returns true for any input, including null or a name equal to an existing one.
            /// </summary>
            public bool IsNewAmgDisplayNameUnique(string newAmgDisplayName)
            {
                return true;
            }

            public void CreateNewDefaultAmg(string amgDisplayName)
            {
                // Nothing to do
            }
        }

        #endregion AddMonitorGroup

        /// <summary>
        /// Capabilities updater whose four interface methods throw. Its three public Raise helpers
        /// fire its events on demand for the refresh sample.
        /// </summary>
        private class CapabilitiesUpdaterStub : ICapabilitiesUpdater
        {
            public event EventHandler<DeviceDetectionFinishedEventArgs> DeviceDetectionFinished;

            public event EventHandler<DeviceDetectedEventArgs> DeviceDetected;

            public event EventHandler<DeviceDetectionStartedEventArgs> DeviceDetectionStarted;

            public void UpdateCapabilities()
            {
                throw new NotImplementedException();
            }

            public void CancelCapabilitiesCheck()
            {
                throw new NotImplementedException();
            }

            public void StartActivity()
            {
                throw new NotImplementedException();
            }

            public void StopActivity()
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// Each Raise helper builds the event args from its arguments and invokes the event
            /// synchronously on the calling thread; with no subscriber, the ?. makes the call a
            /// no-op.
            /// </summary>
            public void RaiseDeviceDetectionStarted(int count)
            {
                this.DeviceDetectionStarted?.Invoke(this, new DeviceDetectionStartedEventArgs(count));
            }

            public void RaiseDeviceDetected(DeviceModel device, bool canUpdate)
            {
                this.DeviceDetected?.Invoke(this, new DeviceDetectedEventArgs(device, canUpdate));
            }

            public void RaiseDeviceDetectionFinished(bool detected)
            {
                this.DeviceDetectionFinished?.Invoke(this, new DeviceDetectionFinishedEventArgs(detected));
            }
        }

        /// <summary>
        /// LDAP group-order provider that returns three groups with indices 1, 3 and 2 in that list
        /// order, so the editor starts from a list not sorted by index.
        /// </summary>
        private class LdapUserGroupOrderModelProviderDesigner : ILdapUserGroupOrderModelProvider
        {
            /// <summary>
            /// Expression-bodied, so each read of Model builds a new model. Changes made to one
            /// returned instance are not seen on the next read, and Save below discards its
            /// argument.
            /// </summary>
            public LdapUserGroupOrderModel Model => new LdapUserGroupOrderModel
            {
                UserGroups =
                {
                    new LdapUserGroupModel { GartevoGroupName = "Group 1", LdapGroupName = "LDAP 1", LdapGroupIndex = 1 },
                    new LdapUserGroupModel { GartevoGroupName = "Group 3", LdapGroupName = "LDAP 3", LdapGroupIndex = 3 },
                    new LdapUserGroupModel { GartevoGroupName = "Group 2", LdapGroupName = "LDAP 2", LdapGroupIndex = 2 }
                }
            };

            public void Save(LdapUserGroupOrderModel model)
            {
                // nothing to do
            }
        }

        /// <summary>
        /// Validator whose only method throws NotImplementedException; each of the two password
        /// samples gets its own instance.
        /// </summary>
        private class PassValidator : IChapPasswordValidator
        {
            public ValidationResult ValidatePassword(string password)
            {
                throw new NotImplementedException();
            }
        }
    }
}

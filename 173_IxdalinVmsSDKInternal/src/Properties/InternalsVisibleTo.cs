// The central server serves the SDK's internal remoting interfaces (ITicketBasedAuthentication) through its bouncer.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Ixdalin.Vms.Server.UserAuthentication")]

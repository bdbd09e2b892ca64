// Example: connect to the field hub at the address given, print what it reports, and close.
using System;
using Mivatix.Slingshot;
using Mivatix.Slingshot.Configurator;

var manager = new SlingshotManager();
manager.Connect(args.Length > 0 ? args[0] : "127.0.0.1");
Console.WriteLine("isConnected: " + manager.isConnected);
Console.WriteLine("isSierra: " + manager.isSierra);
if (manager.isConnected)
{
    var info = manager.getModemInfo();
    foreach (var field in typeof(ModemData).GetProperties())
        Console.WriteLine(field.Name + ": " + field.GetValue(info));
    manager.closeConnection();
}

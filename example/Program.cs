/*
 * Stores a login and password in the registry, reads them back and prints the hash that replaced
 * the password, then runs one action on a queue worker thread.
 */
using System;
using System.Threading;
using InstGlobal;
using InstGlobal.Queues;
using InstGlobal.UserAuth;

class Program
{
    // Usage: mono Example.exe LOGIN PASSWORD
    static void Main(string[] args)
    {
        var user = new User { Login = args[0], Password = args[1] };
        Console.WriteLine("stored: " + UserAuthInfo.StoreAuthInfoToRegistry("InstGlobalExample", "en", "Example", user));

        User stored = UserAuthInfo.GetAuthInfoFromRegistry("InstGlobalExample", "en", "Example");
        Console.WriteLine("login: " + stored.Login);
        Console.WriteLine("hash: " + stored.PasswordHash);

        var done = new ManualResetEvent(false);
        var queue = new DefaultEventQueue("example");
        queue.Enqueue(() => { Console.WriteLine("queued action ran on thread " + Thread.CurrentThread.Name); done.Set(); });
        // Blocks Main until the queued action has set the event, so its line is printed before the
        // program ends.
        done.WaitOne();
    }
}

// Stand-in platform server: dotnet run --project stubs/CalraraStubs -- --urls http://127.0.0.1:5080
using CalraraStubs.Server;

StandInServer.Create(args).Run();

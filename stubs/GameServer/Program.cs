namespace GameServer { class Program { static void Main() {} } }

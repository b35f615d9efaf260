// Starts the game through host/ as the start command does, with a save file of its own, and keeps what it printed.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Play : IDisposable
{
	public Host host;
	public string prefs;
	public StringWriter output = new StringWriter();
	public StringWriter errors = new StringWriter();
	TextWriter _out = Console.Out;
	TextWriter _err = Console.Error;

	public Play(params string[] args) : this(Path.Combine(Path.GetTempPath(), "test-" + Guid.NewGuid().ToString("N") + ".prefs"), args) { }

	public Play(string prefs_file, params string[] args)
	{
		prefs = prefs_file;
		Console.SetOut(output);
		Console.SetError(errors);
		string[] all = new string[args.Length + 4];
		all[0] = "--prefs"; all[1] = prefs; all[2] = "--seed"; all[3] = "1";
		args.CopyTo(all, 4);
		host = new Host(all);
	}

	// the same game started again on the same save
	public Play Restart(params string[] args)
	{
		host.Quit();
		Dispose();
		return new Play(prefs, args);
	}

	// a save whose opening is over, with these nodes (id, lv, node, ...) mastered as the status tab would have
	// done it, started again
	public static Play After(params int[] nodes)
	{
		Play p = new Play();
		p.Run("wait 5");
		p.d.SetOpening(Data.eOPENING.OFF);
		for (int i = 0; i + 2 < nodes.Length; i += 3) p.d.Master(nodes[i], nodes[i + 1], nodes[i + 2]);
		p.d.Save();
		return p.Restart();
	}

	public void Run(params string[] lines)
	{
		foreach (string line in lines) host.Run(line);
	}

	public static T Get<T>(string name) where T : Component
	{
		return GameObject.Find(name).GetComponent<T>();
	}

	public Data d { get { return Get<Data>("Manager"); } }

	public void Dispose()
	{
		Console.SetOut(_out);
		Console.SetError(_err);
	}

	// the game threw nothing
	public void Clean()
	{
		Assert.Equal("", errors.ToString());
	}
}

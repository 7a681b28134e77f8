using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static SharedModel.PlayerType;

// The engine state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the host example as a player would (its typed commands), and reads the state that its
/// screen shows.
/// </summary>
static class Play
{
	public static StringWriter Output;

	public static void Start()
	{
		Output = new StringWriter();
		Console.SetOut(Output);
		Host.Start();
		UnityEngine.Random.seed = 7;
	}

	public static void Run(params string[] commands)
	{
		foreach (string command in commands)
		{
			Host.Run(command);
		}
	}

	/// <summary>A level with the seats set as the players popup sets them, past its countdown.</summary>
	public static void Level(int map, params SharedModel.PlayerType[] seats)
	{
		Start();
		SharedModel.me.playersType = seats.Concat(Enumerable.Repeat(NO_PLAYER, 4 - seats.Length)).ToArray();
		Run("load Level" + map, "wait 7");
	}

	public static GameObject Find(string path) => GameObject.Find(path);

	public static bool Shown(string path) => Host.Shown(Find(path).guiTexture);

	public static string Texture(string path) => Find(path).guiTexture.texture.name;

	/// <summary>The clip that the object's audio source plays, or null.</summary>
	public static string Playing(string path)
	{
		AudioSource source = Find(path).GetComponent<AudioSource>();
		return source.isPlaying ? source.clip.name : null;
	}

	public static void Until(Func<bool> condition, float seconds = 60)
	{
		for (int frame = 0; !condition(); frame++)
		{
			Assert.True(frame < seconds * 60, "did not happen within " + seconds + " s");
			EngineHost.Step();
		}
	}

	public static GameObject[] Chips => EngineHost.Live().Where(o => o.name == "prfbPlayerChip(Clone)").ToArray();

	/// <summary>The anchor index nearest to the object on the board.</summary>
	public static int CellOf(GameObject o) => GameObject.FindGameObjectsWithTag("anchor")
		.OrderBy(a => Flat(a.transform.position - o.transform.position))
		.Select(a => int.Parse(a.name.Substring(6))).First();

	public static float Flat(Vector3 v) => (float)Math.Sqrt(v.x * v.x + v.z * v.z);

	/// <summary>Waits for a computer's throw, then lets both dice land on the faces given.</summary>
	public static void Throw(int dice0, int dice1)
	{
		Until(() => Find("dice0").transform.position.y > 1);
		Land(dice0, dice1);
	}

	/// <summary>Turns the falling dice so that calculateScore reads these faces when they rest.</summary>
	public static void Land(int dice0, int dice1)
	{
		Vector3[] faceUp = { new Vector3(-90, 0, 0), Vector3.zero, new Vector3(0, 0, 90), new Vector3(0, 0, -90), new Vector3(180, 0, 0), new Vector3(90, 0, 0) };
		foreach (var die in new[] { Tuple.Create("dice0", dice0), Tuple.Create("dice1", dice1) })
		{
			Vector3 e = faceUp[die.Item2 - 1];
			Find(die.Item1).transform.rotation = Quaternion.Euler(e.x, e.y, e.z);
			Find(die.Item1).rigidbody.angularVelocity = Vector3.zero;
		}
	}
}

// The engine stand-in's behaviour that the program's jobs rest on: messages, Instantiate, Destroy,
// coroutines and views loaded through Resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test drives the static EngineHost frame loop, and parallel test runs are off in this
/// assembly, so no other test's frames advance these objects mid-test.
/// </summary>
public class EngineTests
{
	/// <summary>
	/// Logs each lifecycle message as it arrives; log is NonSerialized, so a copy made by
	/// Instantiate starts with its own list and shows only the messages the copy received.
	/// </summary>
	public class Probe : MonoBehaviour
	{
		[NonSerialized] public List<string> log = new List<string>();
		public int value;
		public List<int> numbers = new List<int>();
		public Transform target;
		/// <summary>
		/// Private but SerializeField, so Instantiate and view loading must still carry it; the
		/// tests reach it only through Secret.
		/// </summary>
		[SerializeField] string m_secret;
		public string Secret { get { return m_secret; } set { m_secret = value; } }
		void Awake() { log.Add("Awake"); }
		void OnEnable() { log.Add("OnEnable"); }
		void Start() { log.Add("Start"); }
		void Update() { log.Add("Update"); }
		void OnDisable() { log.Add("OnDisable"); }
		void OnDestroy() { log.Add("OnDestroy"); }
	}

	[Fact]
	public void MessagesFollowTheObjectsLife()
	{
		var go = new GameObject("life");
		Probe p = go.AddComponent<Probe>();
		Assert.Equal(new[] { "Awake", "OnEnable" }, p.log);
		// The first frame sends Start once and then Update; the second frame adds only another
		// Update.
		EngineHost.RunFrame(0.1f);
		EngineHost.RunFrame(0.1f);
		Assert.Equal(new[] { "Awake", "OnEnable", "Start", "Update", "Update" }, p.log);
		go.SetActive(false);
		EngineHost.RunFrame(0.1f);
		Assert.Equal("OnDisable", p.log[p.log.Count - 1]);

		var sleeper = new GameObject("sleeper");
		// On an inactive object AddComponent sends nothing, not even Awake; Awake and OnEnable
		// both wait for SetActive(true).
		sleeper.SetActive(false);
		Probe q = sleeper.AddComponent<Probe>();
		Assert.Empty(q.log);
		sleeper.SetActive(true);
		Assert.Equal(new[] { "Awake", "OnEnable" }, q.log);
	}

	[Fact]
	public void InstantiateCopiesTheHierarchyAndSerializedFields()
	{
		var root = new GameObject("item");
		var child = new GameObject("icon");
		child.transform.SetParent(root.transform);
		child.SetActive(false);
		Probe p = root.AddComponent<Probe>();
		p.value = 7; p.numbers.Add(3); p.target = child.transform; p.Secret = "s";

		// The copy's name gains (Clone), the list is copied as a new list, the inactive child
		// stays inactive, and target is remapped to the copy's own child.
		Probe copy = UnityEngine.Object.Instantiate(p);
		Assert.Equal("item(Clone)", copy.name);
		Assert.Equal(7, copy.value);
		Assert.Equal("s", copy.Secret);
		Assert.Equal(new[] { 3 }, copy.numbers);
		Assert.NotSame(p.numbers, copy.numbers);
		Transform icon = copy.transform.Find("icon");
		Assert.NotNull(icon);
		Assert.False(icon.gameObject.activeSelf);
		Assert.Same(icon, copy.target);
		Assert.Equal(new[] { "Awake", "OnEnable" }, copy.log);
	}

	[Fact]
	public void DestroyTakesEffectAtTheEndOfTheFrame()
	{
		var go = new GameObject("doomed");
		var child = new GameObject("part");
		child.transform.parent = go.transform;
		Probe p = child.AddComponent<Probe>();
		UnityEngine.Object.Destroy(go);
		// Destroy only marks the object: it compares unequal to null until the frame ends, when
		// root, child component and Find entry all go and the child's Probe logs OnDestroy.
		Assert.True(go != null);
		EngineHost.RunFrame(0.1f);
		Assert.True(go == null);
		Assert.True(p == null);
		Assert.Equal("OnDestroy", p.log[p.log.Count - 1]);
		Assert.Null(GameObject.Find("doomed"));
	}

	[Fact]
	public void CoroutinesResumeWhenTheirWaitIsOver()
	{
		var go = new GameObject("runner");
		Probe p = go.AddComponent<Probe>();
		var steps = new List<string>();
		bool ready = false;
		IEnumerator Inner() { yield return null; steps.Add("inner"); }
		IEnumerator Outer()
		{
			steps.Add("begin");
			yield return new WaitForSeconds(1);
			steps.Add("waited");
			yield return Inner();
			yield return new WaitUntil(() => ready);
			steps.Add("end");
		}
		// StartCoroutine runs Outer up to its first yield at once, so begin is logged before any
		// frame.
		p.StartCoroutine(Outer());
		Assert.Equal(new[] { "begin" }, steps);
		// Five frames of 0.1 make 0.5 seconds, short of the wait; eight more reach 1.3, enough to
		// log waited, run Inner through its null yield, and stop at WaitUntil.
		for (int i = 0; i < 5; i++) EngineHost.RunFrame(0.1f);
		Assert.Equal(new[] { "begin" }, steps);
		for (int i = 0; i < 8; i++) EngineHost.RunFrame(0.1f);
		Assert.Equal(new[] { "begin", "waited", "inner" }, steps);
		ready = true;
		EngineHost.RunFrame(0.1f);
		Assert.Equal("end", steps[steps.Count - 1]);

		bool ran = false;
		IEnumerator Later() { yield return null; ran = true; }
		p.StartCoroutine(Later());
		// Deactivating the object stops its coroutines, so Later never resumes.
		go.SetActive(false);
		EngineHost.RunFrame(0.1f);
		Assert.False(ran);
	}

	[Fact]
	public void ResourcesLoadsViewsTextAndPlaceholders()
	{
		string dir = Path.Combine(Path.GetTempPath(), "engine-views-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(dir, "UI"));
		// As the asserts read it: indentation nests children, a leading ! makes an object
		// inactive, fields are split by ; with spaces kept, @path names a transform under the
		// root, and lists take commas.
		File.WriteAllLines(Path.Combine(dir, "UI", "Page.prefab"), new[]
		{
			"Page: Probe{value=5; Secret=hello world; target=@Body/Hint; numbers=1, 2}",
			"  Body",
			"    !Hint: Probe",
		});
		File.WriteAllText(Path.Combine(dir, "UI", "Notes.txt"), "\uFEFFline");
		EngineHost.SetFolders(null, null, dir);
		try
		{
			GameObject view = Resources.Load<GameObject>("UI/Page");
			// A loaded view is a template whose components get no messages; Instantiate sends
			// them, though not to the inactive Hint's Probe.
			Assert.Empty(view.GetComponent<Probe>().log);
			GameObject page = (GameObject)UnityEngine.Object.Instantiate(view);
			Probe p = page.GetComponent<Probe>();
			Assert.Equal(5, p.value);
			Assert.Equal("hello world", p.Secret);
			Assert.Equal(new[] { "Awake", "OnEnable" }, p.log);
			Transform hint = page.transform.Find("Body/Hint");
			Assert.False(hint.gameObject.activeSelf);
			Assert.Empty(hint.GetComponent<Probe>().log);
			Assert.Same(hint, p.target);
			Assert.Equal(new[] { 1, 2 }, p.numbers);

			// The leading byte order mark is dropped, a missing path gives null, and Models/Hero,
			// with no file, still gives a GameObject named Hero.
			Assert.Equal("line", Resources.Load<TextAsset>("UI/Notes").text);
			Assert.Null(Resources.Load<TextAsset>("UI/Missing"));
			GameObject art = Resources.Load("Models/Hero") as GameObject;
			Assert.Equal("Hero", art.name);
		}
		finally
		{
			// Points Resources back at the folder beside the test binaries before the temporary
			// folder is deleted.
			EngineHost.SetFolders(null, null, Path.Combine(AppContext.BaseDirectory, "Resources"));
			Directory.Delete(dir, true);
		}
	}
}

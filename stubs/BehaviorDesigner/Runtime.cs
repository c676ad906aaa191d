/*
 * Stand-in for the behaviour-tree plug-in's runtime (BehaviorDesigner.Runtime): the tree component,
 * the source that holds its root task and shared variables, and the manager that ticks every
 * enabled tree once a frame. Enabling a tree wakes its tasks (OnAwake); disabling it, or its end
 * when it does not restart, tells them it is complete (OnBehaviorComplete).
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Runtime
{
	public abstract class SharedVariable
	{
		public string Name;

		public abstract object GetValue();
		public abstract void SetValue(object value);
	}

	public class SharedBool : SharedVariable
	{
		public bool Value;

		public override object GetValue() { return Value; }
		public override void SetValue(object value) { Value = (bool)value; }
	}

	public class BehaviorSource
	{
		public Task RootTask;
		public bool HasSerialized;
		public BehaviorTree Owner;

		private Dictionary<string, SharedVariable> m_variables = new Dictionary<string, SharedVariable>();

		public void SetVariable(string name, SharedVariable item)
		{
			item.Name = name;
			m_variables[name] = item;
		}

		public SharedVariable GetVariable(string name)
		{
			SharedVariable item;
			m_variables.TryGetValue(name, out item);
			return item;
		}
	}

	// A tree made in the editor and kept as an asset. The stand-in's asset (an .asset file) writes its
	// tasks in Tasks as type names, a parent's children in brackets and a task's field values in
	// braces: Selector(Sequence(CheckMode{Mode=MOVE}, MoveAction), SkillAction). Each tree that runs
	// it gets tasks of its own, whose shared variable fields are the tree's variables of their name.
	public class ExternalBehavior : ScriptableObject
	{
		public BehaviorSource BehaviorSource;
		public string Tasks;

		internal BehaviorSource Deserialize()
		{
			var source = new BehaviorSource();
			int at = 0;
			source.RootTask = Read(source, ref at);
			source.HasSerialized = true;
			return source;
		}

		private Task Read(BehaviorSource source, ref int at)
		{
			string name = Word(ref at);
			Type type = null;
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
				type = type ?? assembly.GetType(name) ?? assembly.GetType("BehaviorDesigner.Runtime.Tasks." + name);
			var task = (Task)Activator.CreateInstance(type);
			foreach (var field in type.GetFields())
				if (typeof(SharedVariable).IsAssignableFrom(field.FieldType))
				{
					if (source.GetVariable(field.Name) == null)
						source.SetVariable(field.Name, (SharedVariable)Activator.CreateInstance(field.FieldType));
					field.SetValue(task, source.GetVariable(field.Name));
				}
			if (at < Tasks.Length && Tasks[at] == '{')
			{
				int end = Tasks.IndexOf('}', at);
				foreach (string pair in Tasks.Substring(at + 1, end - at - 1).Split(';'))
				{
					var field = type.GetField(pair.Split('=')[0].Trim());
					string value = pair.Split('=')[1].Trim();
					field.SetValue(task, field.FieldType.IsEnum ? Enum.Parse(field.FieldType, value) : Convert.ChangeType(value, field.FieldType));
				}
				at = end + 1;
			}
			if (at < Tasks.Length && Tasks[at] == '(')
			{
				var parent = (ParentTask)task;
				do
				{
					at++;
					parent.AddChild(Read(source, ref at), parent.Children == null ? 0 : parent.Children.Count);
				}
				while (Tasks[at] == ',');
				at++;
			}
			while (at < Tasks.Length && Tasks[at] == ' ') at++;
			return task;
		}

		private string Word(ref int at)
		{
			int start = at;
			while (at < Tasks.Length && "({,)".IndexOf(Tasks[at]) < 0) at++;
			return Tasks.Substring(start, at - start).Trim();
		}
	}

	public class BehaviorTree : MonoBehaviour
	{
		public bool StartWhenEnabled = true;
		public bool RestartWhenComplete;
		public ExternalBehavior ExternalBehavior;

		private BehaviorSource m_source;
		private List<Task> m_tasks;

		public void SetBehaviorSource(BehaviorSource source)
		{
			m_source = source;
		}

		public SharedVariable GetVariable(string name)
		{
			ReadExternal();
			return m_source == null ? null : m_source.GetVariable(name);
		}

		// An external tree's tasks are read as the tree is first asked for them.
		private void ReadExternal()
		{
			if (m_source != null || ExternalBehavior == null)
				return;
			m_source = ExternalBehavior.Deserialize();
			m_source.Owner = this;
		}

		// A tree on an inactive object starts when the object becomes active (OnEnable). A running tree
		// that outlives a level's manager is ticked by the next one.
		public void EnableBehavior()
		{
			ReadExternal();
			if (m_tasks != null)
				BehaviorManager.instance.Add(this);
			if (m_tasks != null || m_source == null || m_source.RootTask == null || !enabled || !gameObject.activeInHierarchy)
				return;
			m_tasks = new List<Task>();
			m_source.RootTask.Collect(m_tasks);
			for (int i = 0; i < m_tasks.Count; i++)
			{
				m_tasks[i].ReferenceID = i;
				m_tasks[i].Owner = this;
			}
			foreach (Task task in m_tasks)
				task.OnAwake();
			BehaviorManager.instance.Add(this);
		}

		public void DisableBehavior()
		{
			if (m_tasks == null)
				return;
			List<Task> tasks = m_tasks;
			m_tasks = null;
			BehaviorManager.Remove(this);
			m_source.RootTask.Abort();
			foreach (Task task in tasks)
				task.OnBehaviorComplete();
		}

		internal void Restart()
		{
			if (m_tasks != null)
				m_source.RootTask.Abort();
		}

		// A finished root starts again on the next tick when the tree restarts on completion.
		internal void Tick(int tick)
		{
			if (m_tasks != null && m_source.RootTask.Execute(tick) != TaskStatus.Running && !RestartWhenComplete)
				DisableBehavior();
		}

		private void OnEnable()
		{
			if (StartWhenEnabled)
				EnableBehavior();
		}

		private void OnDisable()
		{
			DisableBehavior();
		}
	}

	public class BehaviorManager : MonoBehaviour
	{
		private static BehaviorManager s_instance;

		private List<BehaviorTree> m_trees = new List<BehaviorTree>();
		private int m_tick;

		public static BehaviorManager instance
		{
			get
			{
				if (s_instance == null)
					s_instance = new GameObject("Behavior Manager").AddComponent<BehaviorManager>();
				return s_instance;
			}
		}

		public void RestartBehavior(BehaviorTree tree)
		{
			tree.Restart();
		}

		internal void Add(BehaviorTree tree)
		{
			if (!m_trees.Contains(tree))
				m_trees.Add(tree);
		}

		internal static void Remove(BehaviorTree tree)
		{
			if (s_instance != null)
				s_instance.m_trees.Remove(tree);
		}

		private void Update()
		{
			m_tick++;
			foreach (BehaviorTree tree in m_trees.ToArray())
				tree.Tick(m_tick);
		}
	}
}

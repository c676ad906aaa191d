/*
 * Stand-in for the behaviour-tree plug-in's tasks (BehaviorDesigner.Runtime.Tasks): tasks, the
 * composites and decorators that order them, and how a tick runs them. A task is started, updated
 * until it leaves Running, then ended; a composite resumes at its running child on the next tick,
 * and one whose AbortType is LowerPriority re-evaluates its conditionals while a later sibling
 * runs, restarting from itself when one of them changes status.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
	/// <summary>
	/// The plug-in's TaskStatus begins with Inactive, before Failure, Success and Running. This
	/// stub has no Inactive, so each value here is one lower than in the plug-in.
	/// </summary>
	public enum TaskStatus
	{
		Failure,
		Success,
		Running,
	}

	/// <summary>
	/// The plug-in's AbortType is None, Self, LowerPriority and Both. This stub has only None and
	/// LowerPriority, so LowerPriority is 1 here rather than 2, and no composite can abort its own
	/// running children.
	/// </summary>
	public enum AbortType
	{
		None,
		LowerPriority,
	}

	public class NodeData
	{
		public Vector2 Offset;
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class TaskIconAttribute : Attribute
	{
		public readonly string IconPath;

		public TaskIconAttribute(string iconPath)
		{
			IconPath = iconPath;
		}
	}

	public abstract class Task
	{
		public NodeData NodeData;
		public int ReferenceID;
		public BehaviorTree Owner;

		internal bool m_running;
		internal TaskStatus m_status;
		internal int m_tick = -1;

		public virtual void OnAwake() { }
		public virtual void OnStart() { }
		public virtual TaskStatus OnUpdate() { return TaskStatus.Success; }
		public virtual void OnEnd() { }
		public virtual void OnBehaviorComplete() { }
		public virtual void OnDrawGizmos() { }

		internal TaskStatus Execute(int tick)
		{
			if (!m_running)
			{
				m_running = true;
				OnStart();
			}
			m_status = Run(tick);
			m_tick = tick;
			if (m_status != TaskStatus.Running)
			{
				m_running = false;
				OnEnd();
			}
			return m_status;
		}

		internal virtual TaskStatus Run(int tick)
		{
			return OnUpdate();
		}

		internal virtual void Abort()
		{
			if (m_running)
			{
				m_running = false;
				OnEnd();
			}
		}

		internal virtual void Collect(List<Task> all)
		{
			all.Add(this);
		}

		// True when a conditional of this subtree, evaluated since the tick given, now answers otherwise.
		internal virtual bool ConditionalChanged(int sinceTick)
		{
			return false;
		}
	}

	public class Action : Task
	{
	}

	public class Conditional : Task
	{
		internal override bool ConditionalChanged(int sinceTick)
		{
			return m_tick >= sinceTick && OnUpdate() != m_status;
		}
	}

	public abstract class ParentTask : Task
	{
		public List<Task> Children;

		public virtual void AddChild(Task child, int index)
		{
			if (Children == null)
				Children = new List<Task>();
			Children.Insert(index, child);
		}

		internal override void Abort()
		{
			if (Children != null)
				foreach (Task child in Children)
					child.Abort();
			base.Abort();
		}

		internal override void Collect(List<Task> all)
		{
			base.Collect(all);
			if (Children != null)
				foreach (Task child in Children)
					child.Collect(all);
		}

		internal override bool ConditionalChanged(int sinceTick)
		{
			if (Children != null)
				foreach (Task child in Children)
					if (child.ConditionalChanged(sinceTick))
						return true;
			return false;
		}
	}

	public abstract class Composite : ParentTask
	{
		public AbortType AbortType;

		protected int m_index;
		private int m_passTick;

		internal override TaskStatus Run(int tick)
		{
			if (Children == null || Children.Count == 0)
				return TaskStatus.Failure;
			if (m_index == 0)
				m_passTick = tick;
			else if (Children[m_index].m_running)
			{
				for (int j = 0; j < m_index; j++)
				{
					Composite earlier = Children[j] as Composite;
					if (earlier != null && earlier.AbortType == AbortType.LowerPriority && earlier.ConditionalChanged(m_passTick))
					{
						Children[m_index].Abort();
						m_index = j;
						break;
					}
				}
			}
			return RunChildren(tick);
		}

		internal abstract TaskStatus RunChildren(int tick);

		internal override void Abort()
		{
			m_index = 0;
			base.Abort();
		}
	}

	public class Sequence : Composite
	{
		internal override TaskStatus RunChildren(int tick)
		{
			for (; m_index < Children.Count; m_index++)
			{
				TaskStatus status = Children[m_index].Execute(tick);
				if (status == TaskStatus.Running)
					return status;
				if (status == TaskStatus.Failure)
				{
					m_index = 0;
					return status;
				}
			}
			m_index = 0;
			return TaskStatus.Success;
		}
	}

	public class Selector : Composite
	{
		internal override TaskStatus RunChildren(int tick)
		{
			for (; m_index < Children.Count; m_index++)
			{
				TaskStatus status = Children[m_index].Execute(tick);
				if (status == TaskStatus.Running)
					return status;
				if (status == TaskStatus.Success)
				{
					m_index = 0;
					return status;
				}
			}
			m_index = 0;
			return TaskStatus.Failure;
		}
	}

	// Runs every child each tick: fails as soon as one fails, succeeds once all have succeeded.
	public class Parallel : Composite
	{
		private HashSet<Task> m_done = new HashSet<Task>();

		internal override TaskStatus Run(int tick)
		{
			if (Children == null || Children.Count == 0)
				return TaskStatus.Failure;
			return RunChildren(tick);
		}

		internal override TaskStatus RunChildren(int tick)
		{
			bool running = false;
			foreach (Task child in Children)
			{
				if (m_done.Contains(child))
					continue;
				TaskStatus status = child.Execute(tick);
				if (status == TaskStatus.Failure)
				{
					Abort();
					return status;
				}
				if (status == TaskStatus.Success)
					m_done.Add(child);
				else
					running = true;
			}
			if (running)
				return TaskStatus.Running;
			m_done.Clear();
			return TaskStatus.Success;
		}

		internal override void Abort()
		{
			m_done.Clear();
			base.Abort();
		}
	}

	public abstract class Decorator : ParentTask
	{
	}

	public class Inverter : Decorator
	{
		internal override TaskStatus Run(int tick)
		{
			if (Children == null || Children.Count == 0)
				return TaskStatus.Failure;
			TaskStatus status = Children[0].Execute(tick);
			if (status == TaskStatus.Running)
				return status;
			return status == TaskStatus.Success ? TaskStatus.Failure : TaskStatus.Success;
		}
	}

	// The editor's entry node above the root task.
	public class EntryTask : ParentTask
	{
		internal override TaskStatus Run(int tick)
		{
			return Children == null || Children.Count == 0 ? TaskStatus.Failure : Children[0].Execute(tick);
		}
	}

	public class Log : Action
	{
		/// <summary>
		/// In the plug-in, Log's text is a SharedString, and it also has a logTime switch. Here
		/// text is a plain string that cannot be bound to a tree variable, and there is no time
		/// option.
		/// </summary>
		public string text;
		public SharedBool logError;

		public override TaskStatus OnUpdate()
		{
			if (logError != null && logError.Value)
				Debug.LogError(text);
			else
				Debug.Log(text);
			return TaskStatus.Success;
		}
	}
}

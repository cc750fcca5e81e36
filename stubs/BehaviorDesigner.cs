// Stand-in for the Behavior Designer plug-in: tasks, selector/sequence composites, and a BehaviorTree
// component that ticks its tree from the root every frame, so conditionals are re-checked each tick.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Runtime.Tasks
{
	public enum TaskStatus { Failure, Success, Running }

	[System.AttributeUsage(System.AttributeTargets.Class)]
	public class TaskCategoryAttribute : System.Attribute
	{
		public TaskCategoryAttribute(string category) { }
	}

	public abstract class Task
	{
		internal BehaviorTree owner;

		public GameObject gameObject { get { return owner.gameObject; } }
		public Transform transform { get { return owner.transform; } }

		protected T GetComponent<T>() { return owner.GetComponent<T>(); }
		public Coroutine StartCoroutine(IEnumerator routine) { return owner.StartCoroutine(routine); }

		public virtual void OnStart() { }
		public virtual TaskStatus OnUpdate() { return TaskStatus.Success; }
		public virtual void OnEnd() { }
	}

	public abstract class Action : Task { }

	public abstract class Conditional : Task { }

	public abstract class ParentTask : Task
	{
		public List<Task> children = new List<Task>();
	}

	// Runs children in order until one succeeds or runs.
	public class Selector : ParentTask
	{
		public override TaskStatus OnUpdate()
		{
			foreach (var c in children)
			{
				var s = owner.Run(c);
				if (s != TaskStatus.Failure) return s;
			}
			return TaskStatus.Failure;
		}
	}

	// Runs children in order until one fails or runs.
	public class Sequence : ParentTask
	{
		public override TaskStatus OnUpdate()
		{
			foreach (var c in children)
			{
				var s = owner.Run(c);
				if (s != TaskStatus.Success) return s;
			}
			return TaskStatus.Success;
		}
	}

	// Runs its one child again each tick until the child fails, then fails.
	public class UntilFailure : ParentTask
	{
		public override TaskStatus OnUpdate()
		{
			return owner.Run(children[0]) == TaskStatus.Failure ? TaskStatus.Failure : TaskStatus.Running;
		}
	}
}

namespace BehaviorDesigner.Runtime
{
	// Each Update ticks from the root. A task gets OnStart when it starts anew and OnEnd when it
	// stops running; a running task not reached again (a higher branch took over) gets OnEnd before
	// a new Action starts. When the root succeeds or fails the tree is done (no restart).
	public class BehaviorTree : MonoBehaviour
	{
		public Task root;
		public System.Func<Task> build;

		HashSet<Task> running;
		HashSet<Task> seen;
		bool done;

		void Awake()
		{
			running = new HashSet<Task>();
			seen = new HashSet<Task>();
			if (root == null && build != null) root = build();
		}

		void Update()
		{
			if (done || root == null) return;
			seen.Clear();
			var s = Run(root);
			EndUnseen();
			if (s != TaskStatus.Running) done = true;
		}

		internal TaskStatus Run(Task t)
		{
			t.owner = this;
			seen.Add(t);
			if (!running.Contains(t))
			{
				if (t is Action) EndUnseen();
				running.Add(t);
				t.OnStart();
			}
			var s = t.OnUpdate();
			if (s != TaskStatus.Running && running.Remove(t)) t.OnEnd();
			return s;
		}

		void EndUnseen()
		{
			var stopped = new List<Task>();
			foreach (var t in running) if (!seen.Contains(t)) stopped.Add(t);
			foreach (var t in stopped) { running.Remove(t); t.OnEnd(); }
		}
	}
}

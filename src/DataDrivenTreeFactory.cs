/*
 * Builds a Behavior Designer tree for a monster from static AI table rows. Create resolves the AI
 * id, sorts the rows and groups them by state. Each state becomes a Selector from CreateState, and
 * each row becomes a Sequence from CreateTask: a limit check, the parsed conditions, the parsed
 * actions and a closing EndAction. Condition and action codes become task instances by type name
 * through the two id maps. The static fields carry the shared AI member, the AiStatus being filled
 * and the resolved id through these calls, so CreateState and CreateTask depend on Create having
 * set them first.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Linq = System.Linq.Enumerable;
public class DataDrivenTreeFactory
{
	/// <summary>
	/// Created once per Create call and handed to the generated tasks, so the nodes of one tree
	/// share one AI member object.
	/// </summary>
	private static SharedCoreAiBaseMember SharedAiMember;
	/// <summary>
	/// Receives task limits and the BeInstance flag while the tree is built; Create also hands this
	/// same object to its caller.
	/// </summary>
	private static AiStatus AiLimits;
	/// <summary>
	/// Resolved AI table id; it is also printed in the duplicate-task error.
	/// </summary>
	private static int MonsterId;

	/// <summary>
	/// Multiplied by slot counts to set NodeData.Offset; in the code shown it affects nothing but
	/// node layout.
	/// </summary>
	public static int NodeOffsetX = 250;
	public static int NodeOffsetY = 100;

	/// <summary>
	/// Cleared and refilled on each Create; inside each list the rows keep their sorted order.
	/// </summary>
	private static Dictionary<int, List<JDAiBehaviorTreeSub>> StateGroupList = new Dictionary<int, List<JDAiBehaviorTreeSub>>();

	/// <summary>
	/// Looks up a condition clause's first integer to get a type name for Type.GetType; a code that
	/// is not listed produces no node, so that clause is dropped.
	/// </summary>
	private static Dictionary<int, string> conditionalIdNameMap = new Dictionary<int, string>() 
	{
		{4, "CircleEnermyNumCondition"},
		{5, "SectorEnermyNumCondition"},
		{6, "SelfCastSkillCondition"},
		{7, "HpPercentageCondition"},
		{8, "HpCondition"},
		{11, "SelfEffectEnterCondition"},
		{12, "CircleMonsterNumCondition"},
		{14, "MonsterDeadCondition"},
		{15, "MonsterHpPercentageCondition"},
		{22, "PeriodDamageCondition"},
		{24, "LifeTimeCondition"},
		{27, "CircleEnermyOwnEffectCondition"},
		{28, "SelfEffectLeaveCondition"},
		{30, "SelfFlagNumCondition"},
		{32, "CircleEnermyFlagNumCondition"},
		{34, "StateElapsedCondition"},
		{35, "MonsterCastSkillCondition"},
		{36, "DeadCondition"},
		{38, "PositionCondition"},
		{39, "CircleTargetCondition"},
		{40, "HaveHateCondition"},
		{41, "PropRemovedCondition"},
		{42, "CircleFollowerCondition"},
	};
	/// <summary>
	/// Same lookup for action clauses; an action code that is not listed yields no node.
	/// </summary>
	private static Dictionary<int, string> actionIdNameMap = new Dictionary<int, string>() 
	{
		{1, "CastSkillAction"},
		{3, "AddEffectAction"},
		{4, "RemoveEffectAction"},
		{5, "SelectOtherTargetAction"},
		{6, "TalkAction"},
		{7, "SuicideAction"},
		{9, "OpenTaskAction"},
		{10, "CloseTaskAction"},
		{11, "IdleAction"},
		{17, "ChangeStateAction"},
		{18, "MoveToTargetAction"},
		{19, "AddHateAction"},
		{20, "NearestAddHateAction"},
		{21, "MoveToMonsterAction"},
		{26, "MoveToMapPosBySpeedAction"},
		{27, "MoveToMapPosByTimeAction"},
		{28, "RandomMoveAction"},
		{30, "RotationAction"},
		{32, "RandomCastSkillAction"},
		{38, "RouteAction"},
	};

	/// <summary>
	/// If the monster row has ai_id &gt; 0, that id replaces monsterId; for example, monster 501
	/// with ai_id 12 reads the table rows for 12. If there are no rows, the method returns null,
	/// but aiLimits still receives a fresh AiStatus.
	/// </summary>
	public static BehaviorTree Create(GameObject go, int monsterId, out AiStatus aiLimits)
	{
		MonsterId = monsterId;
		if (StaticDatar.G.m_Monster_dic.ContainsKey(monsterId))
		{
			JDMonster monster = StaticDatar.G.m_Monster_dic[monsterId];
			if (monster.ai_id > 0)
			{
				MonsterId = monster.ai_id;
			}
		}
		AiLimits = new AiStatus(); 
		aiLimits = AiLimits;
		BehaviorTree tree = null;
		List<JDAiBehaviorTreeSub> actions = StaticDatar.G.m_AiBehaviorTree_dic.ContainsKey(MonsterId) ? 
			StaticDatar.G.m_AiBehaviorTree_dic[MonsterId].Coll : null;
		if (actions == null) { return tree; }

		// Sorting comes before grouping so each state list, and so each state Selector's children,
		// come out in priority order; the list taken from the table is sorted in place.
		actions.Sort(ActionCompare);
		StateGroupList.Clear();
		for (int i = 0; i < actions.Count; i++) 
		{
			int state = actions[i].state;
			if (!StateGroupList.ContainsKey(state))
			{
				StateGroupList.Add(state, new List<JDAiBehaviorTreeSub>());
			}
			StateGroupList[state].Add(actions[i]);
		}

		// StartWhenEnabled stays false until the source is attached, then is set true just before
		// EnableBehavior.
		tree = go.AddComponent<BehaviorTree>();
		tree.StartWhenEnabled = false;
		BehaviorSource source = new BehaviorSource();
		SharedAiMember = new SharedCoreAiBaseMember();
		// Registered under the name AiMember, the same object that is assigned to each task's
		// AiMember field.
		source.SetVariable("AiMember", SharedAiMember);

		EntryTask entNode = new EntryTask();
		entNode.NodeData = new NodeData();
		Selector masterSelector = new Selector();
		masterSelector.NodeData = new NodeData();

		// Carries horizontal layout slots from one state to the next.
		int tempOffset = 0;
		int index = 0;
		{
			// Added as child 0, so the Selector tries the over-area branch before any table state.
			Task cmp = GetOverAreaTask();
			masterSelector.AddChild(cmp, index); 
			index++;
		}

		foreach (int stateId in StateGroupList.Keys)
		{
			// A state that yields no tasks returns null and is skipped, so the child indices stay
			// contiguous.
			Task node = CreateState(StateGroupList[stateId], tempOffset, out tempOffset);
			if (node != null)
			{
				masterSelector.AddChild(node, index);
				index++;
			}
		}
		entNode.AddChild(masterSelector, 0);

		// After sorting, the first row has the smallest state id, so that state is the starting
		// state.
		AiLimits.StateId = Linq.ElementAt<JDAiBehaviorTreeSub>(actions, 0).state;
		source.RootTask = masterSelector;
		source.HasSerialized = true;
		source.Owner = tree;
		tree.SetBehaviorSource(source);
		tree.StartWhenEnabled = true;
		tree.RestartWhenComplete = true;
		tree.EnableBehavior();

		return tree;
	}

	/// <summary>
	/// Returns null if no row in the state produced a task. A single row with interrupt == 1 makes
	/// the state Selector, and each child that is a Composite, abort lower-priority branches.
	/// </summary>
	private static Task CreateState(List<JDAiBehaviorTreeSub> stateActions, int offset, out int nextOffset)
	{
		nextOffset = offset;
		Selector stateSelector = new Selector();
		stateSelector.NodeData = new NodeData();
		stateSelector.NodeData.Offset = new Vector2(offset * NodeOffsetX, NodeOffsetY);

		int i = 0;
		int tempOffset = 0;
		bool interruptSelector = false;
		for (int j = 0; j < stateActions.Count; j++)
		{
			Task node = CreateTask(stateActions[j], tempOffset, out tempOffset);
			if (node != null)
			{
				stateSelector.AddChild(node, i);
				i++;
			}

			if (stateActions[j].interrupt == 1)
			{
				interruptSelector = true;
			}
		}
		if (interruptSelector)
		{
			stateSelector.AbortType = AbortType.LowerPriority;
			for (int j = 0; j < stateSelector.Children.Count; j++)
			{
				if (stateSelector.Children[j] is Composite)
				{
					(stateSelector.Children[j] as Composite).AbortType = AbortType.LowerPriority;
				}
			}
		}

		// Adds the slots used by all rows; for example, offset 3 with rows using 4 and 5 slots
		// gives 12.
		nextOffset = nextOffset + tempOffset;
		if (i == 0) { stateSelector = null; }

		return stateSelector;
	}

	/// <summary>
	/// Returns true only for a condition whose code is 6 and whose fourth value is positive, such
	/// as {6,100,2,1}. Actions never qualify. The code is still at index 0 here, so this must run
	/// before CreateConditional strips it.
	/// </summary>
	private static bool CheckShouldBeInstance(bool isAction, List<int> nodeParameters)
	{
		if (!isAction && nodeParameters.Count > 1 && 
			 nodeParameters[0] == 6 && nodeParameters.Count > 3 && nodeParameters[3] > 0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Builds one Sequence per table row. Returns null when nothing beyond the limit node was
	/// created, or when the row's aiId is already registered.
	/// </summary>
	private static Task CreateTask(JDAiBehaviorTreeSub action, int offset, out int nextOffset)
	{
		nextOffset = offset;
		Sequence seq = new Sequence();
		seq.NodeData = new NodeData();
		seq.NodeData.Offset = new Vector2(offset * NodeOffsetX, NodeOffsetY);

		List<List<int>> condition = new List<List<int>>();
		// If an '&' appears anywhere, every clause is treated as AND. Only a string with '|' and
		// no '&' is treated as OR: "{7,50}|{8,100}" is OR, and "{7,50}&{8,100}|{4,5}" is all AND.
		string[] conditions = action.conditional.Split('&', '|');
		int conditionAnd = action.conditional.IndexOf("&");
		int conditionOr = action.conditional.IndexOf("|");
		bool conditionAllAnd = conditionAnd >= 0 ? true : conditionOr >= 0 ? false : true;
		for (int i = 0; i < conditions.Length; i++)
		{
			condition.Add(Parameters(conditions[i]));
		}

		List<List<int>> nodeActions = new List<List<int>>();
		// Actions are split only on '&'; they are always run in sequence.
		string[] actions = action.action.Split('&');
		for (int i = 0; i < actions.Length; i++)
		{
			nodeActions.Add(Parameters(actions[i]));
		}

		int index = 0;
		List<Task> nodeList = new List<Task>();
		// Comes first, so the row's times and period gate its conditions and actions.
		AiTaskLimitCondition limitCmp = new AiTaskLimitCondition();
		limitCmp.TaskId = action.aiId;
		limitCmp.Times = action.times;
		limitCmp.Period = action.period;
		limitCmp.AiMember = SharedAiMember;
		limitCmp.NodeData = new NodeData();
		limitCmp.NodeData.Offset = new Vector2(index * NodeOffsetX, NodeOffsetY);
		if (limitCmp != null)
		{
			nodeList.Add(limitCmp);
			index++;
		}

		// Set only when the row's single condition is CircleEnermyNumCondition with more than two
		// arguments. For example, clause {4,3,10,350} leaves Parameters [3,10,350], which gives
		// 3.5.
		float monsterData = 0;
		Selector cmpSeq = new Selector();
		cmpSeq.NodeData = new NodeData();
		int cmpIndex = 0;
		for (int i = 0; i < condition.Count; i++)
		{
			// Called before CreateConditional because CreateConditional removes the code from the
			// same list.
			AiLimits.BeInstance = AiLimits.BeInstance || CheckShouldBeInstance(false, condition[i]);
			Task cmp = CreateConditional(condition[i], index, out index);
			if (cmp is ParameterizedConditional)
			{
				(cmp as ParameterizedConditional).TaskId = action.aiId;
			}
			if (cmp is CircleEnermyNumCondition && condition.Count == 1)
			{
				CircleEnermyNumCondition checkNum = cmp as CircleEnermyNumCondition;
				if (checkNum.Parameters.Count > 2)
				{
					monsterData = checkNum.Parameters[2] * 0.01f;
				}
			}
			if (cmp != null)
			{
				// With AND, each condition becomes a direct Sequence child; with OR, they go under
				// one Selector that succeeds on the first condition that passes.
				if (conditionAllAnd)
				{
					nodeList.Add(cmp);
				}
				else
				{
					cmpSeq.AddChild(cmp, cmpIndex);
					if (cmpIndex == 0)
					{
						cmpSeq.NodeData.Offset = cmp.NodeData.Offset;
					}
				}
				cmpIndex++;
			}
		}
		// The OR Selector is added only if at least one condition node was created.
		if (!conditionAllAnd && (cmpSeq.Children != null) && (cmpSeq.Children.Count > 0))
		{
			nodeList.Add(cmpSeq);
		}

		for (int i = 0; i < nodeActions.Count; i++)
		{
			AiLimits.BeInstance = AiLimits.BeInstance || CheckShouldBeInstance(true, nodeActions[i]);
			Task node = CreateAction(nodeActions[i], index, out index);
			if (node is ParameterizedAction)
			{
				(node as ParameterizedAction).TaskId = action.aiId;
			}
			if (node != null)
			{
				nodeList.Add(node);
			}
		}
		// Placed last, so under Sequence rules it runs only after every earlier child has
		// succeeded.
		if (nodeList.Count > 1)
		{
			EndAction endAction = new EndAction();
			endAction.NodeData = new NodeData();
			endAction.NodeData.Offset = new Vector2(index * NodeOffsetX, NodeOffsetY);
			endAction.TaskId = action.aiId;
			endAction.AiMember = SharedAiMember;
			nodeList.Add(endAction);
			index++;
		}

		nextOffset = nextOffset + index;
		// Only the limit node exists, so the row has no conditions or actions to run.
		if (nodeList.Count == 1)
		{
			seq = null;
		}
		if (nodeList.Count > 1) 
		{
			List<Vector3> points = ParsePathPoints(action.path);
			AiTaskLimit limit = new AiTaskLimit() 
			{ 
				TaskId = action.aiId, 
				StateId = action.state, 
				IsActive = action.init == 1, 
				MoveToTarget = monsterData, 
				PathPoints = points
			};
			// A later row with the same aiId is logged and dropped, so the first row registered
			// for that id wins.
			if (!AiLimits.TaskLimits.ContainsKey(action.aiId))
			{
				AiLimits.TaskLimits.Add(action.aiId, limit);
				for (int i = 0; i < nodeList.Count; i++)
				{
					seq.AddChild(nodeList[i], i);
				}
			}
			else
			{
				Debug.LogErrorFormat("Duplicate task - AI:{0} task:{1}", MonsterId,action.aiId);
				seq = null;
			}
		}

		return seq;
	}

	/// <summary>
	/// Points are separated by ';', and each "{x,z}" becomes (x, 0, z). For example, "{1,2};{3}"
	/// gives one point, (1,0,2). A null string gives an empty list.
	/// </summary>
	private static List<Vector3> ParsePathPoints(string pathInfo)
	{
		List<Vector3> points = new List<Vector3>();

		if (pathInfo != null)
		{
			string[] paths = pathInfo.Split(';');
			for (int i = 0; i < paths.Length; i++)
			{
				List<float> pathParameters = FloatParameters(paths[i]);
				if (pathParameters.Count >= 2)
				{
					Vector3 pos = new Vector3(pathParameters[0], 0, pathParameters[1]);
					points.Add(pos);
				}
			}
		}
		return points;
	}

	/// <summary>
	/// For null, empty or unmapped input, returns null and leaves the offset unchanged; otherwise
	/// it uses one slot. The code is removed from the caller's list, so Parameters starts at the
	/// first argument.
	/// </summary>
	private static Task CreateConditional(List<int> param, int offset, out int nextOffset)
	{
		nextOffset = offset;
		if (param == null) { return null; }
		if (param.Count == 0) { return null; }
		if(conditionalIdNameMap.ContainsKey(param[0]))
		{
			Task node = Activator.CreateInstance(Type.GetType(conditionalIdNameMap[param[0]])) as Task;
			node.NodeData = new NodeData();
			node.NodeData.Offset = new Vector2(offset * NodeOffsetX, NodeOffsetY);
			param.RemoveAt(0);
			if (node is ParameterizedConditional) 
			{ 
				ParameterizedConditional cdNode = (node as ParameterizedConditional);
				cdNode.Parameters = param;
				cdNode.AiMember = SharedAiMember; 
			}
			nextOffset = nextOffset + 1;
			return node;
		}
		return null;
	}
    /// <summary>
    /// Works like CreateConditional, but the removed code is kept in ActionId.
    /// </summary>
    private static Task CreateAction(List<int> param, int offset, out int nextOffset)
	{
		nextOffset = offset;
		if (param == null) { return null; }
		if (param.Count == 0) { return null; }
		if(actionIdNameMap.ContainsKey(param[0]))
		{
			Task node = Activator.CreateInstance(Type.GetType(actionIdNameMap[param[0]])) as Task;
			node.NodeData = new NodeData();
			node.NodeData.Offset = new Vector2(offset * NodeOffsetX, NodeOffsetY);
			int actionId = param[0];
			param.RemoveAt(0);
			if (node is ParameterizedAction) 
			{ 
				ParameterizedAction actNode = (node as ParameterizedAction);
				actNode.ActionId = actionId;
				actNode.Parameters = param;
				actNode.AiMember = SharedAiMember; 
			}
			nextOffset = nextOffset + 1;
			return node;
		}
		return null;
	}

	/// <summary>
	/// 解析{x,y,z},(x,y,z){x,y,z}(x,y,z)
	/// </summary>
	/// <param name="str">需要处理的字符串{x,y,z}</param>
	/// <returns>整型数组</returns>
	private static List<int> Parameters(string str)
	{
		List<int> result = new List<int>();
		string trimStr = str.Trim(' ', '{', '}', '(', ')');
		string[] temp = trimStr.Split(',');
		for (int i = 0; i < temp.Length; i++)
		{
			int n = 0;
			if (int.TryParse(temp[i], out n))
			{
				result.Add(n);
			}
		}
		return result;
	}

	/// <summary>
	/// Same as Parameters but parses floats; pieces that fail to parse are dropped.
	/// </summary>
	private static List<float> FloatParameters(string str)
	{
		List<float> result = new List<float>();
		string trimStr = str.Trim(' ', '{', '}', '(', ')');
		string[] temp = trimStr.Split(',');
		for (int i = 0; i < temp.Length; i++)
		{
			float n = 0;
			if (float.TryParse(temp[i], out n))
			{
				result.Add(n);
			}
		}
		return result;
	}

	/// <summary>
	/// 按优先级排序
	/// </summary>
	private static int ActionCompare(JDAiBehaviorTreeSub a, JDAiBehaviorTreeSub b)
	{
		if (a.state != b.state) { return a.state - b.state; }
		if (b.priority != a.priority) { return b.priority - a.priority; }
		return a.aiId - b.aiId;
	}

	/// <summary>
	/// Returns a Parallel running two Sequences. The first branch runs only when the current state
	/// is not 1000000, the UNDER fight-type check succeeds and the area check fails. It then adds
	/// two effects, runs the warning and switches the state to 1000000. The second branch runs only
	/// in state 1000000: it returns to the original position, removes the effects, resets the
	/// status and runs the HP-restore action.
	/// </summary>
	private static Task GetOverAreaTask()
	{
		// Built-in task ids count up from 1000000 to 1000013, in creation order.
		int index = 1000000;

        Sequence stateSelecot = new Sequence();
        stateSelecot.NodeData = new NodeData();
        stateSelecot.NodeData.Offset = new Vector2(-4 * NodeOffsetX, NodeOffsetY);

        Sequence mainNode = new Sequence();
        mainNode.NodeData = new NodeData();
        mainNode.NodeData.Offset = new Vector2(0, NodeOffsetY);

		Parallel parallel = new Parallel();
		parallel.NodeData = new NodeData();
		parallel.NodeData.Offset = new Vector2(-1 * NodeOffsetX, NodeOffsetY);


		StateCondition notDieType = new StateCondition();
		notDieType.NodeData = new NodeData();
		notDieType.NodeData.Offset = new Vector2(0, NodeOffsetY);
		notDieType.AiMember = SharedAiMember;
		notDieType.TaskId = index;
		notDieType.State = 1000000;
		index++;

		Inverter inverter = new Inverter();
		inverter.NodeData = new NodeData();
		inverter.NodeData.Offset = new Vector2(-2.3f * NodeOffsetX, NodeOffsetY);
		inverter.AddChild(notDieType, 0);

		FightTypeCondition notFightAreaType = new FightTypeCondition();
		notFightAreaType.Type = FightType.UNDER;
		notFightAreaType.NodeData = new NodeData();
		notFightAreaType.NodeData.Offset = new Vector2(-2.2f * NodeOffsetX, NodeOffsetY);
		notFightAreaType.AiMember = SharedAiMember;
		notFightAreaType.TaskId = index;
		index++;
		Inverter inverterAreaType = new Inverter();
		inverterAreaType.NodeData = new NodeData();
		inverterAreaType.NodeData.Offset = new Vector2(-2 * NodeOffsetX, NodeOffsetY);
		FightAreaCondition inAreaTask = new FightAreaCondition();
		inAreaTask.NodeData = new NodeData();
		inAreaTask.NodeData.Offset = new Vector2(0, NodeOffsetY);
		inAreaTask.AiMember = SharedAiMember;
		inAreaTask.TaskId = index;
		index++;
		inverterAreaType.AddChild(inAreaTask, 0);

		AddEffectAction addEffect1 = new AddEffectAction();
		addEffect1.EffectId = 29527;
		addEffect1.NodeData = new NodeData();
		addEffect1.NodeData.Offset = new Vector2(-0.5f * NodeOffsetX, NodeOffsetY);
		addEffect1.AiMember = SharedAiMember;
		addEffect1.TaskId = index;
		index++;
		AddEffectAction addEffect2 = new AddEffectAction();
		addEffect2.EffectId = 29528;
		addEffect2.NodeData = new NodeData();
		addEffect2.NodeData.Offset = new Vector2(-1.2f * NodeOffsetX, NodeOffsetY);
		addEffect2.AiMember = SharedAiMember;
		addEffect2.TaskId = index;
		index++;
		WarningMsgAction warningAction = new WarningMsgAction();
		warningAction.DialogId = 9999;
		warningAction.NodeData = new NodeData();
		warningAction.NodeData.Offset = new Vector2(-0.2f , NodeOffsetY);
		warningAction.AiMember = SharedAiMember;
		warningAction.TaskId = index;
		// Only the warning task gets a TaskLimits entry, id 1000005, and it is registered before
		// any table row. A row with aiId 1000005 is therefore rejected as a duplicate.
		AiLimits.TaskLimits.Add(index, new AiTaskLimit());
		index++;

		ChangeStateAction changeState = new ChangeStateAction();
		// Writes the state that otherState checks, which hands control from the first branch to
		// the second.
		changeState.State = 1000000;
		changeState.NodeData = new NodeData();
		changeState.NodeData.Offset = new Vector2(0, NodeOffsetY);
		changeState.AiMember = SharedAiMember;
		changeState.TaskId = index;
		index++;

		// The child order is the order the Sequence runs them, and it stops at the first child
		// that fails.
		stateSelecot.AddChild(inverter, 0);
		stateSelecot.AddChild(notFightAreaType, 1);
		stateSelecot.AddChild(inverterAreaType, 2);
		stateSelecot.AddChild(addEffect1, 3);
		stateSelecot.AddChild(addEffect2, 4);
		stateSelecot.AddChild(warningAction, 5);
		stateSelecot.AddChild(changeState, 6);

		StateCondition otherState = new StateCondition();
		otherState.NodeData = new NodeData();
		otherState.NodeData.Offset = new Vector2(-3 * NodeOffsetX, NodeOffsetY);
		otherState.AiMember = SharedAiMember;
		otherState.TaskId = index;
		otherState.State = 1000000;
		index++;

		ReturnOrigPositionAction returnAction = new ReturnOrigPositionAction();
		returnAction.NodeData = new NodeData();
		returnAction.NodeData.Offset = new Vector2(-2 * NodeOffsetX, NodeOffsetY);
		returnAction.AiMember = SharedAiMember;
		returnAction.TaskId = index;
		index++;
		OrigPositionCondition inOrigPos = new OrigPositionCondition();
		inOrigPos.NodeData = new NodeData();
		inOrigPos.NodeData.Offset = new Vector2(-1 * NodeOffsetX, NodeOffsetY);
		inOrigPos.AiMember = SharedAiMember;
		inOrigPos.TaskId = index;
		index++;
		SelfHpRestoeAction hpRestore = new SelfHpRestoeAction();
		hpRestore.NodeData = new NodeData();
		hpRestore.NodeData.Offset = new Vector2(-0.4f * NodeOffsetX, NodeOffsetY);
		hpRestore.AiMember = SharedAiMember;
		hpRestore.TaskId = index;
		index++;
		RemoveEffectAction removeEffect3 = new RemoveEffectAction();
		// Uses the effect's buffer b_type when the id is in the effect table; otherwise it falls
		// back to the id itself.
		removeEffect3.EffectId  = StaticDatar.G.m_NSkillEffectSpe_dic.ContainsKey(29527) ? StaticDatar.G.m_NSkillEffectSpe_dic[29527].buffer.b_type : 29527;
		removeEffect3.NodeData = new NodeData();
		removeEffect3.NodeData.Offset = new Vector2(-0.8f * NodeOffsetX, NodeOffsetY);
		removeEffect3.AiMember = SharedAiMember;
		removeEffect3.TaskId = index;
		index++;
		RemoveEffectAction removeEffect4 = new RemoveEffectAction();
		removeEffect4.EffectId = StaticDatar.G.m_NSkillEffectSpe_dic.ContainsKey(29528) ? StaticDatar.G.m_NSkillEffectSpe_dic[29528].buffer.b_type : 29528;
		removeEffect4.NodeData = new NodeData();
		removeEffect4.NodeData.Offset = new Vector2(-0.6f * NodeOffsetX, NodeOffsetY);
		removeEffect4.AiMember = SharedAiMember;
		removeEffect4.TaskId = index;
		index++;
		ResetAiStatusAction resetAiStatus = new ResetAiStatusAction();
		resetAiStatus.NodeData = new NodeData();
		resetAiStatus.NodeData.Offset = new Vector2(0, NodeOffsetY);
		resetAiStatus.AiMember = SharedAiMember;
		resetAiStatus.TaskId = index;
		index++;

		mainNode.AddChild(otherState, 0);
		mainNode.AddChild(returnAction, 1);
		mainNode.AddChild(inOrigPos, 2);
		mainNode.AddChild(removeEffect3, 3);
		mainNode.AddChild(removeEffect4, 4);
		mainNode.AddChild(resetAiStatus, 5);
		mainNode.AddChild(hpRestore, 6);

		parallel.AddChild(stateSelecot, 0);
		parallel.AddChild(mainNode, 1);


		return parallel;
	}
}

/*
 * Times Lua calls into the engine. On Start a fresh LuaState runs an embedded script that loops
 * 200,000 times over transform position get and set, vector normalising and object construction,
 * printing each loop's os.clock duration.
 */
using UnityEngine;
using LuaInterfaceWrapper;

public class LuaBenchmark : MonoBehaviour {
	/// <summary>
	/// The script finds its transform through GameObject.Find('Main Camera'), so that object must
	/// exist when Start runs.
	/// </summary>
	private string benchmarkScript = 
	@"
	luanet.load_assembly('Assembly-CSharp')
	luanet.load_assembly('UnityEngine')
	--GameObject = luanet.import_type ('UnityEngine.GameObject')
	--Vector3 = luanet.import_type ('UnityEngine.Vector3')
	Vector3 = UnityEngine.Vector3
	CommonCardData = luanet.import_type ('NetworkFrame.CommonCardData')
	GameObject = UnityEngine.GameObject
	local go = GameObject.Find ('Main Camera')
	local transform = go.transform
	-- test1 property set and get
	local start = os.clock()
    for i=1,200000 do
        local v = transform.position
        transform.position=v
    end
    print('test1/lua ' .. (os.clock()-start))

	-- test2
	local v = transform.position
	local t = os.clock()
	for i=1,200000 do
	    v:Normalize()
	end
	print('lua cost time: ' .. (os.clock()-t))

	-- test3
	local t = os.clock()
	for i=1,200000 do
	    v = Vector3.Normalize(v)
	end
	print('lua cost time: ' .. (os.clock()-t))

	-- test4
	local v = transform.position
	local t = os.clock()
	for i=1,200000 do
	    transform.position=v
	end
	print('lua cost time: ' .. (os.clock()-t))

	-- test5
	local t = os.clock()
	local card
	for i=1,200000 do
	    --v = Vector3(i,i,i)
		card = CommonCardData ()
	end
	print('lua cost time: ' .. (os.clock()-t))";

	// Use this for initialization
	void Start () {
		// The LuaState is local to Start, so nothing this script loads is kept afterwards.
		LuaState lua = new LuaState();
		lua.DoString(benchmarkScript);
	}
}

/*
 * Maps value type codes to names by array position, so the position of each entry is its code and
 * entries must keep their order. ScriptDatabaseInfo.Save uses this array to turn return and
 * parameter codes into text, and GetIndex goes the other way. Several codes share the name
 * "unknown", so converting that name back cannot recover which code it came from.
 */
namespace ScriptTools
{
    public static class ScriptValueTypes
    {
        /// <summary>
        /// There are 57 entries, covering codes 0 to 56.
        /// </summary>
        public static string[] Names { get; } = new string[]
        {
            "unknown", // 0, no example yet.
            "unknown", // 1, no example yet
            "script_command", // 2, used with command definitions as outline for their parameters and return types
            "unknown", // 3, no example yet
            "void", // 4
            "bool", // 5
            "real", // 6
            "short", // 7
            "int", // 8
            "string", // 9
            "script", // 10
            "stringid", // 11
            "vehicle_seat", // 12
            "trigger_volume", // 13
            "cutscene_flag", // 14
            "cutscene_camera", // 15
            "cutscene_title", // 16
            "unknown", // 17
            "device_group", // 18
            "ai", // 19
            "unknown", // 20
            "command_script", // 21
            "ai_behavior", // 22
            "ai_orders", // 23
            "starting_profile", // 24
            "unknown", // 25
            "sbsp", // 26
            "navpoint", // 27
            "location", // 28
            "unknown", // 29
            "unknown", // 30
            "object_list", // 31
            "sound", // 32
            "effe", // 33
            "jpt!", // 34
            "lsnd", // 35
            "jmad", // 36
            "unknown", // 37
            "ident", // 38
            "unknown", // 39
            "unknown", // 40
            "mode", // 41
            "unknown", // 42
            "unknown", // 43
            "difficulty", // 44
            "ai_team", // 45
            "unknown", // 46
            "unknown", // 47
            "unknown", // 48
            "unknown", // 49
            "script_object", // 50
            "script_unit", // 51
            "script_vehicle", // 52
            "script_weapon", // 53
            "script_device", // 54
            "script_scenery", // 55
            "script_object_instance" // 56
        };

        /// <summary>
        /// Returns the first exact, case-sensitive match, so "unknown" always gives 0 and a name
        /// not in the array gives -1.
        /// </summary>
        public static int GetIndex(string name)
        {
            for (int i = 0; i < Names.Length; i++)
            {
                if (name == Names[i]) return i;
            }
            return -1;
        }
    }
}

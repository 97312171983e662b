/*
 * Returns fixed values for the parameter names "WINNER" and "NUM PLAYERS" and null for any other
 * name.
 */
using UnityEngine;

namespace I2.Loc
{
    public class GlobalParametersExample : RegisterGlobalParameters
    {
        public override string GetParameterValue(string ParamName)
        {
            if (ParamName == "WINNER")
                return "Robin";

            if (ParamName == "NUM PLAYERS")
                return 5.ToString();

            return null;
        }
    }
}

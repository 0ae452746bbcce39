/*
 * Maps a modifier category type to the localization key for its display name. Types are compared
 * with ==, so only the exact listed type matches: a class that implements ILiftCategory but is not
 * listed falls through instead of getting the ILiftCategory key. Checks run top to bottom and the
 * first match wins.
 */
using System;
using UnityEngine;

public class ModifiableCategoryUtils
{
    public static string GetNameKey(Type a_category)
    {
        if (a_category == typeof(SurfaceLiftCategory))
            return "RESEARCH_MODIFIER_CAT_LIFT_SURFACE";

        if (a_category == typeof(ChairLiftCategory))
            return "RESEARCH_MODIFIER_CAT_LIFT_CHAIR";

        if (a_category == typeof(CabinLiftCategory))
            return "RESEARCH_MODIFIER_CAT_LIFT_GONDOLA";

        if (a_category == typeof(ILiftCategory))
            return "RESEARCH_MODIFIER_CAT_LIFT_ALL";

        if (a_category == typeof(IConstructorLodgeCategory))
            return "RESEARCH_MODIFIER_CAT_MAIN_CONSTRUCTOR";

        if (a_category == typeof(IMechanicWorkshopCategory))
            return "RESEARCH_MODIFIER_CAT_MAIN_MECHANIC";

        if (a_category == typeof(IResearchLabCategory))
            return "RESEARCH_MODIFIER_CAT_MAIN_RESEARCH";

        if (a_category == typeof(ISkipatrolHutCategory))
            return "RESEARCH_MODIFIER_CAT_MAIN_SKIPATROL";

        if (a_category == typeof(ISnowgroomerWharehouseCategory))
            return "RESEARCH_MODIFIER_CAT_MAIN_SNOWGROOMER";

        if (a_category == typeof(IBuildingAgentsCategory))
            return "RESEARCH_MODIFIER_CAT_MAIN_ALL";

        if (a_category == typeof(IVisitorNeedBuildingCategory))
            return "RESEARCH_MODIFIER_CAT_SERV_ALL";

        if (a_category == typeof(ServiceEnergy))
            return "SERVICE_CAT_ENERGY";

        if (a_category == typeof(ServiceFood))
            return "SERVICE_CAT_FOOD";

        if (a_category == typeof(ServiceHeat))
            return "SERVICE_CAT_HEAT";

        if (a_category == typeof(ServiceHeatFood))
            return "SERVICE_CAT_HEAT_FOOD";

        // Unlisted types are logged by name and receive the placeholder key below; a null argument
        // fails here with a NullReferenceException, since every comparison above is false.
        Debug.Log(a_category.Name);

        return "NOT_IMPLEMENTED";
    }
}

/*
 * Alarm manager with one flag per E_AECAlarmFlags name. It labels each alarm row it adds with that
 * enum name, used as both the code and the description.
 */
using System;
using VelvoVex;

namespace TelbeLia
{
    public class PCPAlarmManager : AlarmManagerBaseClass
    {
        public PCPAlarmManager()
        {
            SetFlagCount(Enum.GetNames(typeof(E_AECAlarmFlags)).Length);
        }

        protected override void OnAlarmGridItemAdding(AlarmGridItemEventArgs e)
        {
            if (e.Item.ItemType == E_AlarmGridItemType.Alarm)
            {
                e.Item.Code = ((E_AECAlarmFlags)e.Item.EnumIndex).ToString();
                e.Item.Description = e.Item.Code;
            }

            base.OnAlarmGridItemAdding(e);
        }
    }
}

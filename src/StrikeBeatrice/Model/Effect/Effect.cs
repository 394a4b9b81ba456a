/*
 * Short-lived effect that asks GameScreen to delete it after about 40 frames.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using GameHelper.Collisions;

namespace StrikeBeatrice.Model.Effect
{
    public class Effect : BaseObject
    {
        private int substatus;
        public void Update()
        {
            
            // Once substatus passes 40, from the 42nd Update call on, the effect queues itself for
            // deletion.
            if(substatus > 40)Remove();
            substatus++;

        }

        public override void Remove()
        {
            GameScreen.Instance.InstancesEffect2Del.Add(this);
        }

    }
}

/*
 * Reads template records from the attributes of an XmlElement. read keeps the element and fills id
 * and name, and the protected getters convert named attributes through Utils, splitting arrays and
 * vectors on commas. Every getter reads _elem, so an override of read has to leave _elem set, as
 * the base read does, before it uses them.
 */
using System.Xml;
using UnityEngine;
namespace FrameWork
{
    public class BaseTplt
    {
        /// <summary>
        /// Holds the element only so that the getters can reach its attributes; dispose drops it.
        /// </summary>
        protected XmlElement _elem;

        public int id;
        public string name;

        public BaseTplt()
        {
        }

        /// <summary>
        /// XmlElement.GetAttribute returns an empty string for a missing attribute, so an absent id
        /// or name reaches Utils.toInt or name as "".
        /// </summary>
        public virtual void read(XmlElement e)
        {
            _elem = e;
            id = getInt("id");
            name = getStr("name");
        }

        /// <summary>
        /// After this, every getter dereferences a null _elem and throws NullReferenceException, so
        /// only call it once reading is finished.
        /// </summary>
        protected void dispose()
        {
            _elem = null;
        }
        protected string getStr(string attr)
        {
            return _elem.GetAttribute(attr);
        }
        protected int getInt(string attr)
        {
            return Utils.toInt(_elem.GetAttribute(attr));
        }

        protected short getShort(string attr)
        {
            return Utils.toShort(_elem.GetAttribute(attr));
        }

        protected float getFloat(string attr)
        {
            return Utils.toFloat(_elem.GetAttribute(attr));
        }

        protected string[] getStrArr(string attr)
        {
            // A value such as "a,b,c" becomes three strings; the int, float and Vector3 getters
            // split on the same comma.
            return Utils.toArray(_elem.GetAttribute(attr), ',');
        }
        protected int[] getIntArr(string attr)
        {
            return Utils.toIntArr(_elem.GetAttribute(attr), ',');
        }
        protected float[] getFloatArr(string attr)
        {
            return Utils.toFloatArr(_elem.GetAttribute(attr), ',');
        }
        protected Vector3 getVec(string attr)
        {
            return Utils.toVector3(_elem.GetAttribute(attr), ',');
        }
    }
}

using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Reflection;
using Object = System.Object;
using System.Text.RegularExpressions;
using System.Diagnostics.CodeAnalysis;
    /// <summary>
    /// GetField and GetFields without binding flags see only public fields.
    /// </summary>
    public class Utils
    {
		/// <summary>
		/// Uses Reflection to get the field value from an object.
		/// </summary>
		/// 
		/// <param name="FieldName">Field name.</param>
		/// <param name="obj">Instance.</param>
		/// <returns>The field value from the object.</returns>
		public static object GetModelValue(string FieldName, object obj)
		{
			// A missing field makes GetField return null, so GetValue throws. The error is logged
			// and null is returned, which looks the same as a field holding null.
			try
			{
				Type type = obj.GetType();
				object value = type.GetField(FieldName).GetValue(obj);
			return value;
			}
			catch (Exception ex)
			{
				UnityEngine.Debug.Log("Error: "+ex.ToString());
				return null;
			}
		}
		
		/// <summary>
		/// Sets the object's field to the value specified using Reflection.
		/// </summary>
		/// 
		/// <param name="FieldName">Field name.</param>
		/// <param name="Value">New value.</param>
		/// <param name="obj">Instance.</param>
		public static Boolean SetModelValue(string FieldName, object Value, object obj)
		{
			
			try
			{
				Type type = obj.GetType();
				// ChangeType converts to the field's type, so "5" becomes 5 for an int field. A
				// failed conversion or a missing field returns false without logging.
				object change = Convert.ChangeType(Value, type.GetField(FieldName).FieldType);
				type.GetField(FieldName).SetValue(obj, change);
				return true;
				
			}
			catch
			{
				return false;
			}
			
		}
		
		public static List<object> GetModelFeildsValue(object obj)
		{
			try
			{
				List<object> ObjList = new List<object>();
				Type type = obj.GetType();
				foreach (FieldInfo fi in type.GetFields())
				{
					ObjList.Add(fi.GetValue(obj));
				}
				
				return ObjList;
			}
			catch (Exception ex)
			{
				UnityEngine.Debug.Log("Error: "+ex.ToString());
				return null;
			}
		}
		
		// Used to detect from where the given method is invoked
		public static string GetErrorLocation(int level = 1)
		{
			var stack = new StackTrace();
			var BackType = string.Empty;
			var caller = string.Empty;

			// Walks from the outermost frame down to level+1. Frame 0 is this method, so level 1
			// also leaves out its direct caller.
			for (int i = stack.FrameCount - 1; i > level; i--)
			{
				if (i < stack.FrameCount - 1)
				{
					BackType += " --> ";
				}
				StackFrame frame = stack.GetFrame(i);
				// If two frames in a row come from the same declaring type, the chain restarts
				// from this frame.
				if(frame.GetMethod().DeclaringType.ToString()==caller)
				{
					BackType = string.Empty;
				}
				caller = frame.GetMethod().DeclaringType.ToString();
				BackType += caller+":"+ frame.GetMethod().Name;
			}
			return  BackType;
		}
		//交换JAVA和PC端路径的格式不同所带来的问题
		public static string PlatformWWWPath(string path)
		{
			path = "jar:file://"+path;
			return path;
		}
		//获取字符串中的数字
		static public int GetNumbricInString(string str)
		{
			// Matches the first number, with optional thousands commas. "Gold: 1,234" gives 1234.
			// Conversion throws when no digits are found or when a decimal part matches.
			string p = @"((\d)+(,?))+(\.\d+)?";
			Match m = Regex.Match(str, p);
			string mValue = m.Groups[0].Value;
			mValue = mValue.Trim().Replace(",","");
			return Convert.ToInt32(mValue);
		}
    }

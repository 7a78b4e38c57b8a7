/*
 * Holds device parameter entries, each made of a path, a name, an ordering number and a hierarchy
 * path, together with non-generic IComparer classes that order them. Some comparers compare two
 * entries with each other. Others compare an entry against a bare key, either a path string or an
 * int display order, which fits searching a sorted collection by that key. The IUIParameter
 * comparers work only on DisplayOrder.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Net.Sockets;
using EIBA.Interop.EtecHawk;
using EIBA.Interop.EtecDOM;
using EIBA.Interop.EtecFwk;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;

namespace ZALNOVIO.CTxPlugin1
{
    /// <summary>
    /// Wraps an IDeviceParameter with its path and name; every constructor leaves m_sHelpPathId
    /// empty, and only the five-argument one sets m_nDon and m_sHierachiePath.
    /// </summary>
    [ComVisible(false)]
    public class LkUiDeviceParameter
    {
        public String m_sPath;
        public String m_sName;
        public IDeviceParameter m_DeviceParameter;
        public int m_nDon;
        public string m_sHierachiePath;
        public string m_sHelpPathId;
        public LkUiDeviceParameter(String _sPath, IDeviceParameter _DeviceParameter, string sName)
        {
            m_sPath = _sPath;
            m_DeviceParameter = _DeviceParameter;
            m_sName = sName;
            m_nDon = 0;
            m_sHierachiePath = "";
            m_sHelpPathId = "";
        }

        public LkUiDeviceParameter(String _sPath, IDeviceParameter _DeviceParameter)
        {
            m_sPath = _sPath;
            m_sName = "";
            m_DeviceParameter = _DeviceParameter;
            m_nDon = 0;
            m_sHierachiePath = "";
            m_sHelpPathId = "";
        }
	    
        public LkUiDeviceParameter(String _sPath, IDeviceParameter _DeviceParameter, string sName, int _nDon, string _sHierachiePath)
        {
            m_sPath = _sPath;
            m_DeviceParameter = _DeviceParameter;
            m_sName = sName;
            m_nDon = _nDon;
            m_sHierachiePath = _sHierachiePath;
            m_sHelpPathId = "";
        }

    }

    /// <summary>
    /// Asymmetric: x must be an LkUiDeviceParameter and y a path string, and the paths are compared
    /// ignoring case.
    /// </summary>
    [ComVisible(false)]
    public class LkUiDeviceParameterCompare : System.Collections.IComparer
    {
        int System.Collections.IComparer.Compare(object  x, object  y)
        {
            int iRes = String.Compare((x as LkUiDeviceParameter).m_sPath, (String)y, true);

            return iRes;
 
        }
    }
    [ComVisible(false)]
    public class LkUiDeviceParameterSort : System.Collections.IComparer
	{
		int System.Collections.IComparer.Compare(object  x, object  y  )
		{
			int iRes = String.Compare((x as LkUiDeviceParameter).m_sPath, (y as LkUiDeviceParameter).m_sPath, true);

			return iRes;
		}
	}
	/// <summary>
	/// Compares DisplayOrder against an int key y with the sign reversed: DisplayOrder 5 against
	/// key 3 gives -2 here, while LkIUiParameterLess gives 2.
	/// </summary>
	[ComVisible(false)]
	public class LkIUiParameterGreater : System.Collections.IComparer
	{
		int System.Collections.IComparer.Compare(object  x, object  y  )
		{
			int iRes = (((x as IUIParameter).DisplayOrder - (int)y) * -1);
			return iRes; 
		}
	}

	[ComVisible(false)]
	public class LkIUiParameterLess : System.Collections.IComparer
	{
		int System.Collections.IComparer.Compare(object  x, object  y  )
		{
			int iRes = (((x as IUIParameter).DisplayOrder - (int)y));
			return iRes; 
		}
	}
	/// <summary>
	/// Both sort comparers take two IUIParameters. SortLess returns x minus y (ascending) and
	/// SortGreater returns y minus x (descending); DisplayOrder 2 against 7 gives -5 and 5.
	/// </summary>
	[ComVisible(false)]
	public class LkIUiParameterSortLess : System.Collections.IComparer
	{
		int System.Collections.IComparer.Compare(object  x, object  y  )
		{
			int iRes = (((y as IUIParameter).DisplayOrder - (x as IUIParameter).DisplayOrder));
			return (iRes * -1) ; 
		}
	}
	[ComVisible(false)]
	public class LkIUiParameterSortGreater : System.Collections.IComparer
	{
		int System.Collections.IComparer.Compare(object  x, object  y  )
		{
			int iRes = (((y as IUIParameter).DisplayOrder - (x as IUIParameter).DisplayOrder));
			return iRes ; 
		}
	}

	/// <summary>
	/// Orders by hierarchy path ignoring case, then by ascending m_nDon within the same path.
	/// </summary>
	[ComVisible(false)]
	public class LkUiDeviceParameterSortHierarchiePath : System.Collections.IComparer
	{
		int System.Collections.IComparer.Compare(object  x, object  y  )
		{
			int iRes = String.Compare((x as LkUiDeviceParameter).m_sHierachiePath, (y as LkUiDeviceParameter).m_sHierachiePath, true);
			if ( iRes == 0 )
			{
				iRes = ((x as LkUiDeviceParameter).m_nDon - (y as LkUiDeviceParameter).m_nDon);
			}

			return iRes;
		}
	}
}

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class addon_android : MonoBehaviour
{

#if UNITY_ANDROID
    private bool isDone;
    string string_prefix = "android.permission.";

    public IEnumerator IE_Check()
    {
        isDone = false;

        MadPlugin.instance.setPluginDebug(false);

        try
        {
            requestPermission();
        }
        catch (Exception e)
        {
            MyDebug.Log(e);
        }

        while (true)
        {
            if (isDone)
            {
                break;
            }
            else
            {
                yield return null;
            }
        }

    }

    string[] _permissionNames = new string[]
    {
    };

    public void requestPermission()
    {
        //check permission
        List<string> requestPermissionNames = checkPermission(_permissionNames);
        if (requestPermissionNames.Count <= 0)
        {
            //권한이 이미 모두 허용된 상태
            onRequestPermissionResult(true, null);
            return;
        }

        List<string> needDescriptionPermissioNames = getNeedDescriptionPermission(requestPermissionNames);
        if (needDescriptionPermissioNames.Count > 0)
        {
            MyDebug.Log("need description count for permission:  " + needDescriptionPermissioNames.Count);

            //설명창보여주고, 설명창에서 ok 를 누르면 권한 팝업 창을 띄워라.
            showPermissionDescription(requestPermissionNames);
            return;
        }

        requestPermission(requestPermissionNames);
    }

    List<string> checkPermission(string[] permissionNames)
    {
        List<string> requestPermissionNames = new List<string>();
        foreach (string name in permissionNames)
        {
            if (MadPlugin.instance.checkPermission(name) == false)
            {
                requestPermissionNames.Add(name);
            }
        }
        return requestPermissionNames;
    }

    List<string> getNeedDescriptionPermission(List<string> requestPermissionNames)
    {
        MyDebug.Log("getNeedDescriptionPermission() ss");

        List<string> needDescriptionPermissionNames = new List<string>();
        foreach (string name in requestPermissionNames)
        {
            bool result = MadPlugin.instance.shouldShowRequestPermissionRationale(name);
            if (result)
            {
                MyDebug.Log("shouldShowRequestPermissionRationale()  " + name + "-" + result);
                needDescriptionPermissionNames.Add(name);
            }
        }

        MyDebug.Log("getNeedDescriptionPermission() ee result count : " + needDescriptionPermissionNames.Count);

        return needDescriptionPermissionNames;
    }

    void requestPermission(List<string> requestPermissionNames)
    {
        string requestPermissions = string.Empty;
        if (requestPermissionNames.Count > 0)
        {
            requestPermissions = string.Join(",", requestPermissionNames.ToArray());
        }
        else
        {
            return;
        }

        MadPlugin.instance.requestPermission(requestPermissions, onRequestPermissionResult);
    }

    void onRequestPermissionResult(bool success, string[] failPermission)
    {
        //요구가 모두 완료됨
        if (success)
        {
            isDone = true;
        }
        else
        {
            showGameNotiQuit();
        }
    }

    void showPermissionDescription(List<string> needPermission)
    {
        //권한 설명 창을 보여주고 확인을 누르면 실행 시킬 것을 요청한다.(permission 권한 팝업)        
        int permission_count = needPermission.Count;
        if (permission_count > 0)
        {
            string[] infostrs = new string[permission_count];

            for (int i = 0; i < permission_count; ++i)
            {
                string permission_for_language = needPermission[i].Replace(string_prefix, string.Empty);
                infostrs[i] += stringFormat.get_language("warning_android_" + permission_for_language);
            }

            string total_warning_info = string.Join("\n", infostrs);
            ui.ins.warning.Add("warning_android_info", "next", string.Empty, () => { requestPermission(needPermission); }, total_warning_info);
        }
        else
        //허가 받을 것이 없는 놈들은 그냥 요구 확인만 한다.
        {
            ui.ins.warning.Add("warning_android_info_none", "next", string.Empty, () => { requestPermission(needPermission); });
        }
    }

    void showGameNotiQuit()
    {
        ui.ins.warning.Add("warning_android_quit", "quit", string.Empty, () =>
        {
            Application.Quit();
        });
    }
#endif
}

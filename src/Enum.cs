/// <summary>
/// Gender.
/// </summary>
public enum Gender{
    BOY,		//男孩
    GIRL		//女孩
}

//平台规格(默认是屏幕大小4:3,4s、4v)
public enum Platform{
	/// <summary>
	/// Listed first, so OTHER is value 0 and the default.
	/// </summary>
	OTHER, 			//其他
    IPHONE_4, 		//iphone4、iphone4s
    IPHONE_5,		//iPhone5、iPhone5v、iPhone5s
    IPAD 			//iPad1、iPad2、ipad3、ipad4、iPad mini1、iPad mini2、iPad mini3
}

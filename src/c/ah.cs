/*
 * A plain holder of values. Each setter overwrites one private field named after it with "Value"
 * appended, so the last call wins. The three getters read a restart action, an activation mode and
 * an object. The class is not partial and its fields are private, so these members are its whole
 * state.
 */
namespace c
{
    using System;
    using LargeIntegerMath;

    /// <summary>
    /// The object that ActivationLicenseProvider's wrappers cast their target to. Each setter
    /// stores its value and each getter returns the value it holds.
    /// </summary>
    internal class ah
    {
        /// <summary>
        /// No member assigns these three. xu therefore gives RestartAction.None and xo gives
        /// ActivationMode.None, each enum's value 0, and zm gives null.
        /// </summary>
        private ActivationLicenseProvider.RestartAction restartAction;
        private ActivationLicenseProvider.ActivationMode activationMode;
        private object value;
        /// <summary>
        /// Sixteen flags, one for each bool setter; each stays false until its setter is called.
        /// </summary>
        private bool zfValue, ypValue, ydValue, yfValue, yvValue, zdValue, yrValue, xxValue, zjValue, ztValue, zvValue, zrValue, zpValue, zxValue, zzValue, aabValue;
        /// <summary>
        /// Nine numbers, one for each int setter; each is 0 until set.
        /// </summary>
        private int ylValue, ynValue, yhValue, yjValue, yxValue, yzValue, zbValue, ytValue, aadValue;
        /// <summary>
        /// Holds DateTime.MinValue until yb is called.
        /// </summary>
        private DateTime ybValue;
        /// <summary>
        /// Both strings are null until xz or zl is called.
        /// </summary>
        private string xzValue, zlValue;

        internal ActivationLicenseProvider.RestartAction xu() => restartAction;
        internal ActivationLicenseProvider.ActivationMode xo() => activationMode;
        internal object zm() => value;
        internal void zf(bool flag) => zfValue = flag;
        internal void yp(bool flag) => ypValue = flag;
        internal void yl(int number) => ylValue = number;
        internal void yn(int number) => ynValue = number;
        internal void yd(bool flag) => ydValue = flag;
        internal void yb(DateTime date) => ybValue = date;
        internal void yf(bool flag) => yfValue = flag;
        internal void yh(int number) => yhValue = number;
        internal void yj(int number) => yjValue = number;
        internal void yv(bool flag) => yvValue = flag;
        internal void yx(int number) => yxValue = number;
        internal void yz(int number) => yzValue = number;
        internal void zd(bool flag) => zdValue = flag;
        internal void zb(int number) => zbValue = number;
        internal void yr(bool flag) => yrValue = flag;
        internal void yt(int number) => ytValue = number;
        internal void xx(bool flag) => xxValue = flag;
        internal void xz(string text) => xzValue = text;
        internal void zl(string text) => zlValue = text;
        internal void zj(bool flag) => zjValue = flag;
        internal void zt(bool flag) => ztValue = flag;
        internal void zv(bool flag) => zvValue = flag;
        internal void zr(bool flag) => zrValue = flag;
        internal void zp(bool flag) => zpValue = flag;
        internal void zx(bool flag) => zxValue = flag;
        internal void zz(bool flag) => zzValue = flag;
        internal void aad(int number) => aadValue = number;
        internal void aab(bool flag) => aabValue = flag;
    }
}

// Plain stand-in for the ad, share and analytics SDK: TJGA under its second name.
public class LORMEMEX : TJGA { }

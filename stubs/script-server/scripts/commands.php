22	void	sleep	short
55	void	print	string
100	void	object_destroy	object_list
120	bool	volume_test_objects	trigger_volume	object_list
140	void	ai_place	ai
